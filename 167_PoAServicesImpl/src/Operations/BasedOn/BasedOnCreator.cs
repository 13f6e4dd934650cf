/*
 * Creates a new ElectronPoA record from an existing one and returns the newly generated id. The
 * new record is stored with status UploadServiceGeneratedDocument. The Guid overload copies a
 * record of the electronic repository field by field. The string overload reads a
 * power-of-attorney record, detects its XML format and converts the file to ON_DOVEL501_XML
 * through IBasedOnGenerator. It then takes the parties and dates from the converted document and
 * looks up a box by the representative's INN. Not-found cases are rethrown unlogged, while any
 * other failure is logged and rethrown.
 */
using System;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.PoADb.Repo;
using Microsoft.Extensions.Logging;
using PoA.Common.BaseTypes.Enums;
using PoA.Common.BaseTypes.Exceptions;
using PoA.Interface.Operations;
using PoA.Interface.StorageAdapter;

namespace PoA.Services.Impl.Operations.BasedOn
{
    public class BasedOnCreator : IBasedOnCreator
    {
        private readonly IBasedOnGenerator _basedOnGenerator;

        private readonly Microsoft.Extensions.Logging.ILogger<BasedOnCreator> _logger;

        /// <summary>
        /// Used here only to detect which format the stored XML of an existing record is in.
        /// </summary>
        private readonly IPoAStorageAdapterInternal _poAStorageAdapterInternal;

        /// <summary>
        /// Read by the Guid overload and written by both overloads.
        /// </summary>
        private readonly IElectronPoARepo _electronPoARepo;

        /// <summary>
        /// Source of the existing record for the string-id overload.
        /// </summary>
        private readonly IPowerOfAttorneyRepo _powerOfAttorneyRepo;

        private readonly IBoxesRepo _boxesRepo;

        /// <inheritdoc />
        public BasedOnCreator(Microsoft.Extensions.Logging.ILogger<BasedOnCreator> logger,
            IBasedOnGenerator basedOnGenerator,
            IPoAStorageAdapterInternal poAStorageAdapterInternal,
            IElectronPoARepo electronPoARepo,
            IPowerOfAttorneyRepo powerOfAttorneyRepo,
            IBoxesRepo boxesRepo)
        {
            _logger = logger;

            _basedOnGenerator = basedOnGenerator;

            _poAStorageAdapterInternal = poAStorageAdapterInternal;

            _electronPoARepo = electronPoARepo;
            _powerOfAttorneyRepo = powerOfAttorneyRepo;
            _boxesRepo = boxesRepo;
        }

        /// <inheritdoc />
        public async Task<Guid> CreateNewElectronPoa(Guid idExistElectronPoA)
        {
            try
            {
                // A null result is the not-found case, and it is thrown before anything is
                // written.
                var selectById = await _electronPoARepo.SelectFirsOrDefault(idExistElectronPoA);

                if (selectById == null)
                {
                    throw new PoANotFoundException(idExistElectronPoA.ToString());
                }

                var newId = Guid.NewGuid();

                // The stored XML, the file name and all descriptive fields are copied unchanged.
                // Only Id, Status and DateOfAdd are new, so the copy holds the same file as its
                // source.
                var poa = new ElectronPoA
                {
                    Status = PoAStatus.UploadServiceGeneratedDocument,
                    BeginDate = selectById.BeginDate,
                    BoxName = selectById.BoxName,
                    DateOfAdd = DateTime.Now,
                    Department = selectById.Department,
                    ExpireDate = selectById.ExpireDate,
                    FileXml = selectById.FileXml,
                    FileName = selectById.FileName,
                    Number = selectById.Number,

                    RepresentativeName = selectById.RepresentativeName,
                    RepresentativeKpp = selectById.RepresentativeKpp,
                    RepresentativeInn = selectById.RepresentativeInn,

                    PrincipalName = selectById.PrincipalName,
                    PrincipalKpp = selectById.PrincipalKpp,
                    PrincipalInn = selectById.PrincipalInn,

                    Id = newId
                };

                await _electronPoARepo.InsertAsync(poa);

                return newId;
            }
            catch (PoANotFoundException)
            {
                // Rethrown without logging, so a missing source reaches the caller as a domain
                // error and not as an unexpected failure.
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при создании на основе");
                throw;
            }
        }

        /// <inheritdoc />
        public async Task<Guid> CreateNewElectronPoa(string idExistElectronPoA)
        {
            try
            {
                var oldPoADbInfo = await _powerOfAttorneyRepo.SelectById(idExistElectronPoA);

                if (oldPoADbInfo == null)
                {
                    throw new PoANotFoundException(idExistElectronPoA);
                }

                // The stored bytes are decoded as windows-1251 text only for format detection. The
                // conversion below receives the raw bytes.
                var type = _poAStorageAdapterInternal.DetectFormatVersion(System.Text.Encoding.GetEncoding("windows-1251").GetString(oldPoADbInfo.FileXml));

                // The target format is always ON_DOVEL501_XML. When the source document already
                // has a file name, BasedOnGenerator only renames from ON_DOV502_XML to this
                // target. Any other source format, including ON_DOVEL501_XML itself, throws
                // NotSupportedException, which the outer catch logs and rethrows.
                var newElectron = _basedOnGenerator.CreateNewByteArray(type, FormatVersion.ON_DOVEL501_XML,
                    oldPoADbInfo.FileXml);

                // The box is chosen by the INN of the representative (To) in the converted
                // document. If To is missing, a null INN is passed to the repository.
                var foundBoxName = await _boxesRepo.SelectFirstWhereInn(newElectron.poADocInfo.To?.OrgInn);

                // A null or empty box name stops the operation before the insert, so no record is
                // stored without a box.
                if (string.IsNullOrEmpty(foundBoxName))
                {
                    throw new BoxNameNotFoundException(
                        $"Не удалось найти ящик для инн [{newElectron.poADocInfo.To?.OrgInn}] для дальнейшей возможности редактирования документа в Онлайн-Спринтер!");
                }

                var newId = Guid.NewGuid();

                // Null dates in the converted document become DateTime.MinValue through
                // GetValueOrDefault. The number is kept from the old record, while the file, name
                // and parties come from the conversion, and Department is always FNS on this path.
                var poa = new ElectronPoA
                {
                    Status = PoAStatus.UploadServiceGeneratedDocument,
                    BeginDate = newElectron.poADocInfo.BeginDate.GetValueOrDefault(),
                    DateOfAdd = DateTime.Now,
                    Department = DepartmentsType.FNS,
                    ExpireDate = newElectron.poADocInfo.ExpireDate.GetValueOrDefault(),
                    FileXml = newElectron.content,
                    FileName = newElectron.poADocInfo.FileName,
                    Number = oldPoADbInfo.Number,

                    // для представителя
                    RepresentativeName = newElectron.poADocInfo.To?.OrgName,
                    RepresentativeKpp = newElectron.poADocInfo.To?.OrgKpp,
                    RepresentativeInn = newElectron.poADocInfo.To?.OrgInn,

                    // принципала
                    PrincipalName = newElectron.poADocInfo.From?.OrgName,
                    PrincipalKpp = newElectron.poADocInfo.From?.OrgKpp,
                    PrincipalInn = newElectron.poADocInfo.From?.OrgInn,

                    Id = newId,
                    BoxName = foundBoxName
                };

                _logger.LogInformation("Пытаемся найти организацию для авторизации на ТК");

                poa.BoxName = foundBoxName;

                await _electronPoARepo.InsertAsync(poa);

                return newId;
            }
            catch (BoxNameNotFoundException)
            {
                // Both domain exceptions pass through unlogged. Only unexpected failures reach the
                // logging catch below.
                throw;
            }
            catch (PoANotFoundException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при создании на основе");
                throw;
            }
        }
    }
}
