/*
 * Exposes the online and desktop MK implementations under one object, so callers pick either
 * through the Online and Desktop properties.
 */
using MK.Interface;

namespace MK
{
    public class MkAdapter : IMkAdapter
    {
        private readonly IMkProvider _onlineMk;
        private readonly IMkProvider _desktopMk;

        public MkAdapter(IMkOnline mkOnline, IMkProvider mkProvider)
        {
            _onlineMk = mkOnline;
            _desktopMk = mkProvider;
        }

        public IMk Online => _onlineMk;

        public IMk Desktop => _desktopMk;
    }
}
