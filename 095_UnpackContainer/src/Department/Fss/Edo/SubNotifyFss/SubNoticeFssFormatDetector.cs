/*
 * Tells the unpacking pipeline how each sub-notification document is handled cryptographically and
 * how its zip content is laid out. Encryption is never reported, and the internal crypto operation
 * is always a hash check, whatever the transaction. The signature format and the zip content type
 * depend only on the document type code cast to SubNotifyFssDocType; transType is ignored in both.
 * Codes outside the listed cases throw ArgumentOutOfRangeException, so a new document type has to
 * be added to both switches.
 */
using System;
using CommonModule.Interfaces.Config.Enum;
using CommonModule.Interfaces.PackageDesc.Common;
using CommonModule.Interfaces.CalcInfo;
using CommonModule.Reglament.Department.Fss;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using Common.Interfaces.Enums;

namespace UnpackContainer.Department.Fss.Edo.SubNotifyFss;

/// <summary>
/// Класс для  определений распаковки документов по типу проверки
/// </summary>
public class SubNoticeFssFormatDetector : IFormatDetector<FssDocFlowType>
{
    /// <summary>
    /// FssCommonDisturb registers this detector under this value. It must match
    /// SubNotifyFssCommon.TypeOfUnpacker, because both are looked up with the same flow code from
    /// the package description.
    /// </summary>
    public FssDocFlowType TypeOfEdo => FssDocFlowType.SubNotify;
    public EncryptFormat DetectEncryptFormat(ITypeOf transType, ITypeOf docType)
    {
        // Both arguments are ignored, so no sub-notification document is treated as encrypted at
        // this stage.
        return EncryptFormat.None;
    }

    public TypeOfInternalCryptoOperation DetectInternalCryptoType(ITypeOf transType)
    {
        // [H][H] - Выполняем проверку хэша
        return TypeOfInternalCryptoOperation.CheckHash;
    }

    public SignFormat DetectSignType(ITypeOf transType, ITypeOf docType)
    {
        // TypeInCode is cast straight to the enum. An integer that matches none of the cases
        // below, including one not defined in the enum, lands in the default branch.
        switch ((SubNotifyFssDocType)docType.TypeInCode)
        {
            // Все что выходит нужно подписать
            case SubNotifyFssDocType.WaitingConfirmFromFnsRep:
            case SubNotifyFssDocType.WaitingConfirmFromFnsEds:
            case SubNotifyFssDocType.EdsMOSStart:
            case SubNotifyFssDocType.SubpoenaFromMOS:
            case SubNotifyFssDocType.StartEdsElectoran:
            case SubNotifyFssDocType.EdsUnzW:
            case SubNotifyFssDocType.EdsUnzTV:
            case SubNotifyFssDocType.SvedPr:
            case SubNotifyFssDocType.SvedV:
            case SubNotifyFssDocType.UvedMOS:
            case SubNotifyFssDocType.UvedTV:
            case SubNotifyFssDocType.UvedUNZ:
            case SubNotifyFssDocType.UvedW:
            case SubNotifyFssDocType.UvedZal:
            case SubNotifyFssDocType.UvedPriem:
            case SubNotifyFssDocType.UvedOtkz:
            case SubNotifyFssDocType.SvedZal:
            case SubNotifyFssDocType.SvedZalNew:
                // All 18 types above carry an embedded signature.
                return SignFormat.Embedded;

            // Эти файлы не подписываются
            case SubNotifyFssDocType.Svoer:
                // Svoer is the only type reported as unsigned.
                return SignFormat.None;
            
            // Зашифрована и внутри можно проверить подпись
            case SubNotifyFssDocType.PayStart:
                // PayStart is the only type reported as encrypted with an inner signature to
                // check.
                return SignFormat.EncryptOuterInner;
            
            default:
                throw new ArgumentOutOfRangeException($"Формат документов не поддерживается [{docType.Type}]"); 
        }
    }

    public ZipContentType DetectZipContentType(ITypeOf transType, ITypeOf docType)
    {
        // The grouping here is independent of DetectSignType. For example, StartEdsElectoran,
        // EdsUnzW, EdsUnzTV and SvedPr are Embedded-signed there but PureMessage here.
        switch ((SubNotifyFssDocType)docType.TypeInCode)
        {
            case SubNotifyFssDocType.WaitingConfirmFromFnsRep:
            case SubNotifyFssDocType.WaitingConfirmFromFnsEds:
            case SubNotifyFssDocType.EdsMOSStart:
            case SubNotifyFssDocType.SubpoenaFromMOS:
            case SubNotifyFssDocType.SvedV:
            case SubNotifyFssDocType.UvedMOS:
            case SubNotifyFssDocType.UvedTV:
            case SubNotifyFssDocType.UvedUNZ:
            case SubNotifyFssDocType.UvedW:
            case SubNotifyFssDocType.UvedZal:
            case SubNotifyFssDocType.UvedPriem:
            case SubNotifyFssDocType.UvedOtkz:
            case SubNotifyFssDocType.SvedZal:
            case SubNotifyFssDocType.SvedZalNew:
                // These 14 types are unpacked as crypto messages.
                return ZipContentType.CryptoMessage;

            case SubNotifyFssDocType.Svoer:
            case SubNotifyFssDocType.PayStart:
            case SubNotifyFssDocType.StartEdsElectoran:
            case SubNotifyFssDocType.EdsUnzW:
            case SubNotifyFssDocType.EdsUnzTV:
            case SubNotifyFssDocType.SvedPr:
                // Svoer (unsigned) and PayStart (encrypted) also fall into the plain-message
                // group.
                return ZipContentType.PureMessage;

            default:
                throw new ArgumentOutOfRangeException($"Формат документов не поддерживается [{docType.Type}]"); 
        }
    }
}
