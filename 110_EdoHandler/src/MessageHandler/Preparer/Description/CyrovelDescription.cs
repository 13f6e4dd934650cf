/*
 * Builds the description text for a package when the factory picks this class for the Cyrovel
 * department. It defers to DefaultDescription first and builds its own TOGS report label only when
 * the base result is null or empty.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using OnlineMK.Models.Out.Dict;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.Preparer.Description
{
    public class CyrovelDescription : DefaultDescription
    {
        public CyrovelDescription(ILetterDescriptionCreator letterDescriptionCreator, IUnformalDocFlowTypes unformalDocFlowTypes)
            : base(letterDescriptionCreator, unformalDocFlowTypes) { }

        public override async Task<string> GetDescriptionAsync(DirectionInfo direction, TransactionType transactionType, Dictionary mainDocDictionary,
            IList<IDocumentWithContent> documents)
        {
            var desc = await base.GetDescriptionAsync(direction, transactionType, mainDocDictionary, documents);
            // A non-empty description from the base always wins, so the TOGS label below is only a
            // fallback.
            if (!string.IsNullOrEmpty(desc))
                return desc;

            // A null direction, or one whose ConcreteDirection is not a StatDirection, yields the
            // bare label with no TOGS code.
            var statDirection = direction?.ConcreteDirection as StatDirection;
            if (statDirection == null) return "Отчет в ТОГС";

            // Takes the first non-empty Togs value. If there is none, togs is null and the result
            // is the label followed by a trailing space.
            var togs = statDirection.TogsInfos.FirstOrDefault(x => !string.IsNullOrEmpty(x.Togs))?.Togs;
            return $"Отчет в ТОГС {togs}";
        }
    }
}
