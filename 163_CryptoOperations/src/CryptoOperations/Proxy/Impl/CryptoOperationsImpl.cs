/*
 * Keeps one native provider pointer and passes it to seven operation wrappers (sign, check-sign,
 * certificate, encrypt, decrypt, hash, support), each exposed through a read-only property. The
 * parameterless constructor sets the pointer to null and leaves every wrapper field null.
 * InitializeByPointer must therefore run before any property is read, and until it does each
 * property returns null.
 */
using System;

using CryptoOperations.Interface.Base;

namespace CryptoOperations.Proxy.Impl
{
  /// <summary> Helper class implements all cryptographic operations for
  /// <see cref="T:CryptoOperations.Interface.Base.ICPCrypto" />
  /// cryptoprovider
  /// </summary>
  public partial class CryptoOperationsImpl : ICryptoOperations
  {
    /// <summary>
    /// Takes the provider as an IntPtr so managed callers need no unsafe code. The operation wrappers
    /// built here all share this one pointer, so it has to stay valid
    /// while they are in use.
    /// </summary>
    public virtual unsafe void InitializeByPointer(IntPtr pCpCrypto)
    {
      // The IntPtr is unwrapped once. The sign wrapper gets the address through the local and the
      // others through the field, so the field and all seven wrappers hold the same address. A
      // second call builds seven new wrappers, but wrappers that callers already hold keep the old
      // pointer.
      void* pointer = pCpCrypto.ToPointer();
      this._pCpCrypto = (ICPCrypto*)pointer;
      this._signOperation = new CryptoOperationsSignImpl((ICPCrypto*)pointer);
      this._checkSignOperation = new CryptoOperationsCheckSignImpl(this._pCpCrypto);
      this._certOperation = new CryptoOperationsCertImpl(this._pCpCrypto);
      this._encryptOperation = new CryptoOperationsEncryptImpl(this._pCpCrypto);
      this._decryptOperation = new CryptoOperationsDecryptImpl(this._pCpCrypto);
      this._hashOperation = new CryptoOperationsHashImpl(this._pCpCrypto);
      this._supportMethods = new CryptoOperationsSupportImpl(this._pCpCrypto);
    }

    /// <summary>
    /// Returns whatever InitializeByPointer stored last, with no null check.
    /// </summary>
    public virtual ICryptoOperationsSign SignOperation
    {
      get
      {
        return this._signOperation;
      }
    }

    public virtual ICryptoOperationsCheckSign CheckSignOperation
    {
      get
      {
        return this._checkSignOperation;
      }
    }

    public virtual ICryptoOperationsEncrypt EncryptOperation
    {
      get
      {
        return this._encryptOperation;
      }
    }

    public virtual ICryptoOperationsDecrypt DecryptOperation
    {
      get
      {
        return this._decryptOperation;
      }
    }

    public virtual ICryptoOperationsCert CertOperation
    {
      get
      {
        return this._certOperation;
      }
    }

    public virtual ICryptoOperationsHash HashOperation
    {
      get
      {
        return this._hashOperation;
      }
    }

    public virtual ICryptoOperationsSupport SupportMethods
    {
      get
      {
        return this._supportMethods;
      }
    }

    /// <summary>
    /// Each wrapper keeps its own copy of this pointer, so assigning this field alone would not
    /// redirect them.
    /// </summary>
    unsafe ICPCrypto* _pCpCrypto;
    ICryptoOperationsSign _signOperation;
    ICryptoOperationsCheckSign _checkSignOperation;
    ICryptoOperationsEncrypt _encryptOperation;
    ICryptoOperationsDecrypt _decryptOperation;
    ICryptoOperationsCert _certOperation;
    ICryptoOperationsHash _hashOperation;
    ICryptoOperationsSupport _supportMethods;
    
    public unsafe CryptoOperationsImpl()
    {
      // Starts null until InitializeByPointer runs, and the wrapper fields default to null as
      // well.
      this._pCpCrypto = (ICPCrypto*)0;
    }
  }
}
