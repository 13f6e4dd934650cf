/*
 * Keeps a per-thread marker, read through IsScopeActive, that is set while a scope is open on the
 * calling thread. Only the outermost scope owns the marker, so disposing a nested scope leaves it
 * set. Scopes must be disposed innermost first.
 */
using System;

namespace Jalmevo.WELTERIX.KndVersionIdentification
{
    public class ForceUseFileBodyForIdentificationScope : IDisposable
    {
        [ThreadStatic]
        private static ForceUseFileBodyForIdentificationScope _currentScope;
        private          bool                                 _ownCurrentScope;

        public static bool IsScopeActive
        {
            get { return _currentScope != null; }
        }

        public ForceUseFileBodyForIdentificationScope()
        {
            _ownCurrentScope = !IsScopeActive;
            if (_ownCurrentScope)
            {
                _currentScope = this;
            }
        }

        public void Dispose()
        {
            if (_ownCurrentScope)
            {
                _currentScope = null;
            }
            _ownCurrentScope = false;
        }
    }
}
