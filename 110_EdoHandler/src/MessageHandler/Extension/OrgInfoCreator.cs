/*
 * Builds an OrgInfo from a parsed result dictionary. It fills Inn, Kpp and OrgName through
 * FirstOrDefaultTx lookups, each keyed by the matching MkFlagsConst flag.
 */
using EdoHandler.Regulations.Models.Common;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using OnlineMK.Models.Out.Dict;

namespace EdoHandler.MessageHandler.Extension
{
    public static class OrgInfoCreator
    {
        public static OrgInfo OrgInfoExtractor(this Dictionary mainDocDic) =>
            new OrgInfo
            {
                Inn = mainDocDic.FirstOrDefaultTx(MkFlagsConst.Inn),
                Kpp = mainDocDic.FirstOrDefaultTx(MkFlagsConst.Kpp),
                OrgName = mainDocDic.FirstOrDefaultTx(MkFlagsConst.OrgName)
            };
    }
}
