#region Using

using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Extensions.Logging;

using Helper.Static.Common.Stream;

using StreamProvider.Abstraction;
using StreamProvider.Abstraction.Exc;

using IO = System.IO;

#endregion

namespace StreamProvider.NetImpl {
    /// <summary>
    ///     Сервис реализующий расширения для доменного сервиса файла
    /// </summary>
    public class StreamProvider : IStreamProvider, IDisposable {
        /// <summary>
        ///     Логгер.
        /// </summary>
        private readonly ILogger<StreamProvider> _logger;

        /// <summary>
        ///     Словарь идентификаторов потоков для чтения и потоков данных.
        /// </summary>
        private readonly IDictionary<Guid, IO.Stream> _existStream;

        /// <summary>
        ///     Конструктор.
        /// </summary>
        /// <param name="logger">Логгер.</param>
        public StreamProvider(ILogger<StreamProvider> logger) {
            _logger = logger;
            // Keys come only from Guid.NewGuid in Add. Callers never supply them.
            _existStream = new Dictionary<Guid, IO.Stream>();
        }

        /// <summary>
        ///     Получить контент по циклическому идентификатору.
        /// </summary>
        /// <param name="contentId">Циклический идентификатор контента.</param>
        /// <returns>Поток с контентом.</returns>
        public IO.Stream Get(Guid contentId) {
            // An unknown id throws StreamNotFoundException instead of returning null.
            CheckKeyExist(contentId);
            var contentResult = _existStream[contentId];
            // A held stream that can no longer read or seek, such as one disposed elsewhere, is
            // dropped before throwing. Later calls with this id then get StreamNotFoundException.
            if (!contentResult.CanSeek || !contentResult.CanRead) {
                TryRemove(contentId);
                throw new StreamProviderException(
                    $"Поток данных с id [{contentId}] был очищен и дальнейшая работа с ним не возможна!");
            }

            // Every fetch rewinds to position 0, so callers sharing one instance cannot rely on a
            // previous read position.
            contentResult.SeekToBeginIfCan();
            return contentResult;
        }

        /// <summary>
        ///     Добавить контент в список.
        /// </summary>
        /// <param name="contentToSave">Контент.</param>
        /// <returns>Циклический идентификатор контента.</returns>
        public Guid Add(IO.Stream contentToSave) {
            // Both checks run before an id is issued, so a rejected stream is never registered.
            // Seeking is required because every Get rewinds.
            if (!contentToSave.CanSeek) {
                throw new StreamProviderException(
                    "Переданный для регистрации поток данных должен быть с возможностью движения!");
            }
            if (!contentToSave.CanRead) {
                throw new StreamProviderException(
                    "Переданный для регистрации поток данных должен быть с возможностью чтения!");
            }

            contentToSave.SeekToBeginIfCan();
            // A fresh Guid makes a key collision, which would make Dictionary.Add throw,
            // practically impossible.
            var id = Guid.NewGuid();
            _existStream.Add(id, contentToSave);
            return id;
        }

        /// <summary>
        ///     Удалить контент из списка.
        /// </summary>
        /// <param name="contentId">Циклический идентификатор контента.</param>
        public void Remove(Guid contentId) {
            // Only unregisters the stream. It stays open, and closing it is up to the caller.
            CheckKeyExist(contentId);
            _existStream.Remove(contentId);
        }

        /// <summary>
        ///     Удалить контент из списка с отдачей контента.
        /// </summary>
        /// <param name="contentId">Циклический идентификатор контента.</param>
        /// <returns>Удаляемый контент.</returns>
        public IO.Stream RemoveWithReturn(Guid contentId) {
            CheckKeyExist(contentId);
            // Ownership passes to the caller, who must dispose the returned stream.
            var result = _existStream[contentId];
            _existStream.Remove(contentId);
            return result;
        }

        /// <summary>
        ///     Удалить контент из списка с вызовом закрытия контента.
        /// </summary>
        /// <param name="contentId">Циклический идентификатор контента.</param>
        public void RemoveWithDispose(Guid contentId) {
            CheckKeyExist(contentId);
            // Dispose runs before removal, so if it throws the entry stays registered.
            _existStream[contentId].Dispose();
            _existStream.Remove(contentId);
        }

        /// <summary>
        ///     Попытака удалить контент по циклическому идентификатору.
        /// </summary>
        /// <param name="contentId">Циклический идентификатор контента.</param>
        /// <returns>true - получеделось удалить контент, иначе false.</returns>
        public bool TryRemove(Guid contentId) {
            // Unlike Remove, an unknown id returns false instead of throwing.
            if (!_existStream.ContainsKey(contentId)) {
                return false;
            }

            try {
                _existStream.Remove(contentId);
                return true;
            } catch (Exception exc) {
                _logger.LogTrace(exc, $"Ошибка при закрытии потока данных с id [{contentId}] в режиме метода [{nameof(TryRemove)}]!");
                return false;
            }
        }

        /// <summary>
        ///     Попытака удалить контент по циклическому идентификатору.
        /// </summary>
        /// <param name="contentId">Циклический идентификатор контента.</param>
        /// <param name="stream">Поток данных.</param>
        /// <returns>true - получеделось удалить контент, иначе false.</returns>
        public bool TryRemove(Guid contentId, out IO.Stream stream) {
            // stream is null whenever false is returned.
            stream = null;
            if (!_existStream.ContainsKey(contentId)) {
                return false;
            }

            try {
                stream = _existStream[contentId];
                _existStream.Remove(contentId);
                return true;
            } catch (Exception exc) {
                _logger.LogTrace(exc, $"Ошибка при закрытии потока данных с id [{contentId}] в режиме метода [{nameof(TryRemoveWithDispose)}]!");
                return false;
            }
        }

        /// <summary>
        ///     Попытака удалить контент по циклическому идентификатору с закрытием контента.
        /// </summary>
        /// <param name="contentId">Циклический идентификатор контента.</param>
        /// <returns>true - получеделось удалить контент, иначе false.</returns>
        public bool TryRemoveWithDispose(Guid contentId) {
            if (!_existStream.ContainsKey(contentId)) {
                return false;
            }

            try {
                // If Dispose throws, the entry stays registered and false is returned, so a later
                // retry can still find it.
                _existStream[contentId].Dispose();
                _existStream.Remove(contentId);
                return true;
            } catch (Exception exc) {
                _logger.LogTrace(exc, $"Ошибка при закрытии потока данных с id [{contentId}] в режиме метода [{nameof(TryRemoveWithDispose)}]!");
                return false;
            }
        }

        /// <summary>
        ///     Закрытие всего что не закрыто.
        /// </summary>
        public void Dispose() {
            // Only streams still registered are closed here. Those taken out by any Remove variant
            // are not touched.
            if (!_existStream.Any()) {
                return;
            }

            foreach (var valueBase in _existStream) {
                // Each Dispose is guarded so that one failing stream does not stop the rest from
                // closing.
                try {
                    valueBase.Value.Dispose();
                } catch (Exception exc) {
                    _logger.LogError(exc, $"Ошибка при закрытии потока данных с id [{valueBase.Key}]");
                }
            }
        }

        /// <summary>
        ///     Проверка наличия ключа в простом словаре.
        /// </summary>
        /// <param name="id">циклический идентификатор контента.</param>
        private void CheckKeyExist(Guid id) {
            if (!_existStream.ContainsKey(id)) {
                throw new StreamNotFoundException(id);
            }
        }
    }
}
