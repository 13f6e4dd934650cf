/*
 * Builds answer containers for incoming containers: each public method first checks that the
 * incoming container is of a kind it accepts, then hands a copy callback to CopyContainerData.
 * CopyContainerData looks up the answer transaction type of the incoming transaction, creates an
 * empty container for that type's department, and sets its transaction and document flow types. It
 * then copies the package addresses with sender and receiver swapped, and only after that runs the
 * callback that fills in the content. The callback uses either the default generator or one picked
 * from the generator factory by the incoming transaction type, which also receives an extra string
 * when the method has one.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Exceptions;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.ContainerGenerators;
using ZalneTro.ContainerGenerators.Internal;
using ZalneTro.Departments;
using ZalneTro.Departments.FSS.DocFlow.Report;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace ZalneTro.Factories
{
    internal class AnswerContainerFactory : IAnswerContainerFactory
    {
        /// <summary>
        /// Creates the empty answer container for the department of the answer transaction type.
        /// </summary>
        private readonly IContainerFactory _containerFactory;
        /// <summary>
        /// Default generator, used by CreateAnswerContainer and, through it, for refusal quittances
        /// in CreateFssReportResultAsync.
        /// </summary>
        private readonly IAnswerContainerGenerator _defaultAnswerGenerator;
        private readonly IAnswerContainerGeneratorFactory _answerContainerGeneratorFactory;

        public AnswerContainerFactory(
            IContainerFactory containerFactory,
            DefaultAnswerContainerGenerator answerContainerGenerator,
            IAnswerContainerGeneratorFactory answerContainerGeneratorFactory)
        {
            _containerFactory = containerFactory;
            _defaultAnswerGenerator = answerContainerGenerator;
            _answerContainerGeneratorFactory = answerContainerGeneratorFactory;
        }

        public async Task<IContainer> CreateAnswerContainer(IContainer container)
            => await CopyContainerData(container, async (newContainer, oldContainer) => await _defaultAnswerGenerator.CopyContainerData(newContainer, oldContainer));

        /// <summary>
        /// Accepts only Cyrovel containers. orgName goes to the generator chosen by the incoming
        /// transaction type.
        /// </summary>
        public async Task<IContainer> CreateCyrovelAnswerContainer(IContainer container, string orgName)
        {
            if(container.Department != DepartmentType.Cyrovel)
            {
                throw new InvalidOperationException($"Передан контейнер неподдерживаемого департамента {container.Department.Name}");
            }

            return await CopyContainerData(container, async (newContainer, oldContainer) => await _answerContainerGeneratorFactory
                .GetContainerGenerator(oldContainer.Package.TransactionType)
                .CopyContainerData(newContainer, oldContainer, orgName));
        }

        public async Task<IContainer> CreateFssPovedRequestResultAsync(IContainer container, string uuidResult)
        {
            // Only the processing notice transaction type of the
            // ConfirmationOfTheMainEconomicActivity flow is accepted; uuidResult is passed on as
            // the extra argument of the generator chosen for it.
            if (container.Package.TransactionType != Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType.ProcessingNotice)
            {
                throw new InvalidOperationException(
                    $"Передан контейнер неподдерживаемой транзакции {container.Package.TransactionType.Name}");
            }

            return await CopyContainerData(container, async (newContainer, oldContainer) => await _answerContainerGeneratorFactory
                .GetContainerGenerator(oldContainer.Package.TransactionType)
                .CopyContainerData(newContainer, oldContainer, uuidResult));
        }

        public async Task<IContainer> CreateFssReportResultAsync(IContainer container)
        {
            if (container.Package.TransactionType != TransactionType.DownloadResult &&
                container.Package.TransactionType != TransactionType.DownloadNotice)
            {
                throw new InvalidOperationException(
                    $"Передан контейнер неподдерживаемой транзакции {container.Package.TransactionType.Name}");
            }

            // First throws when the document list is empty. A first document that is not a refusal
            // notification quittance goes to the generator chosen by transaction type, with a null
            // extra argument; a refusal quittance falls through to the default generator.
            if (container.Documents.First().DocumentType != DocumentType.RefusalNotificationQuittance)
            {
                return await CopyContainerData(container, async (newContainer, oldContainer) => await _answerContainerGeneratorFactory
                    .GetContainerGenerator(oldContainer.Package.TransactionType)
                    .CopyContainerData(newContainer, oldContainer, null));
            }

            return await CreateAnswerContainer(container);
        }

        private async Task<IContainer> CopyContainerData(IContainer container, Func<IContainer, IContainer, Task> copyContainerAction)
        {
            // A transaction with no answer type needs no reply, so AnswerNotNeedException is
            // thrown before any container is created.
            var answerTransactionType = container.Package.TransactionType.AnswerTransactionType;

            if (answerTransactionType == null)
            {
                throw new AnswerNotNeedException(container.Package.TransactionType);
            }

            var department = answerTransactionType.GetDepartmentType();
            var docFlow = answerTransactionType.GetDocFlowType();

            var newContainer = _containerFactory.Create(department);

            newContainer.Package.TransactionType = answerTransactionType;
            newContainer.Package.DocFlowType = docFlow;

            // The package is filled before the callback runs, so the generator already sees the
            // swapped addresses and the answer transaction type.
            FillPackage(newContainer.Package, container.Package);

            await copyContainerAction(newContainer, container);

            return newContainer;
        }

        private void FillPackage(Abstractions.Container.PackageDescription.IPackage newPackage, Abstractions.Container.PackageDescription.IPackage oldPackage)
        {
            newPackage.DocFlowId = oldPackage.DocFlowId;
            // Sender and receiver are swapped, so a container sent from A to B gets an answer from
            // B to A. DocFlowId is kept so the answer stays in the same document flow.
            newPackage.Receiver = oldPackage.Sender;
            newPackage.Sender = oldPackage.Receiver;
            newPackage.SystemReceiver = oldPackage.SystemSender;
            newPackage.SystemSender = oldPackage.SystemReceiver;
        }
    }
}
