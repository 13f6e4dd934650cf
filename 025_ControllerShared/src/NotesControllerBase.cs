/*
 * Exposes routed endpoints for notes attached to a document flow identified by idDocFlow:
 * counting, adding, editing, deleting one or all, and listing them. Each endpoint runs its
 * repository work inside the injected error processor, tagged with an OperationDesc value. AddNote
 * and EditNote check the note text before that wrapper runs. A derived class supplies
 * CreateComment to build the concrete TComment entity that AddNote inserts. The repository, logger
 * and error processor are set once in the constructor and shared by every endpoint.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Controller.Shared.Infrastructure;
using Controller.Shared.Models;
using Db.Interfaces.Entities.MainDb.Comments;
using Db.Interfaces.MainDb.Base;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;

namespace Controller.Shared
{
    /// <summary>
    /// Abstract because CreateComment must come from a derived class. The TComment constraint lets
    /// the code read IdDocFlow, Id, Comment and Date and cast results to CommentBase.
    /// </summary>
    public abstract class NotesControllerBase<TComment> : RouteHandlerBase where TComment : CommentBase
    {
        /// <summary>
        /// Репозиторий для работы с сообщениями
        /// </summary>
        private readonly ICommentsRepo<TComment> _commentsRepo;
        /// <summary>
        /// Ссылка на логгер
        /// </summary>
        private readonly ILogger<NotesControllerBase<TComment>> _logger;
        
        /// <summary>
        /// Обработчик исключительной ситуации по умолчанию
        /// </summary>
        private readonly IHandleErrorProcessor _mainRefErrorHandler;
        
        /// <summary>
        /// All three dependencies are stored without checks, and every endpoint uses the error
        /// processor and the repository.
        /// </summary>
        protected NotesControllerBase(IHandleErrorProcessor mainRefErrorHandler, ILogger<NotesControllerBase<TComment>> logger, ICommentsRepo<TComment> commentsRepo)
        {
            _mainRefErrorHandler = mainRefErrorHandler;
            _logger = logger;
            _commentsRepo = commentsRepo;
        }
        
        /// <summary>
        /// Получаем колическтво заметок по документу
        /// </summary>
        /// <param name="idDocFlow"></param>
        /// <returns></returns>
        [TxRoute("notesCount")]
        public async Task<IHandlerResult> GetNotesCount(long idDocFlow) => await _mainRefErrorHandler.ProcessErrorAsync(OperationDesc.NoteCreation, async () =>
        {
            // The count runs as a query through DbSet, so only rows with a matching IdDocFlow are
            // counted. An id with no notes gives Count 0.
            var result = new NotesCount
            {
                Count = await _commentsRepo.DbSet.CountAsync(q => q.IdDocFlow == idDocFlow),
                DocFlowId = idDocFlow,
            };
            return OkResult(result);
        });
        
        /// <summary>
        /// Добавление в бд новой заметки
        /// </summary>
        /// <returns></returns>
        [TxRoute("addNote")]
        public async Task<IHandlerResult> AddNote(long idDocFlow, string note, DateTime dateTime)
        {
            // Both checks return before the error processor runs, so rejected input is never
            // logged and never reaches the repository. Null and "" are both rejected.
            if (string.IsNullOrEmpty(note))
                return BadRequestResult("Заметка не может быть пустой!");
            // The limit is on string.Length in UTF-16 code units: 500 characters pass, 501 are
            // rejected.
            if (note.Length > 500)
                return BadRequestResult("Заметка не может иметь длину больше 500 символов!");
            return await _mainRefErrorHandler.ProcessErrorAsync(OperationDesc.NoteCreation, async () =>
            {
                _logger.LogTrace($"Добавляем новую заметку для ДО с id [{idDocFlow}]");
                // The derived class decides how idDocFlow, the text and the caller's dateTime map
                // onto the entity's fields.
                var comment = CreateComment(idDocFlow, note, dateTime);
                await _commentsRepo.InsertAsync(comment);
                return OkResult();
            });
        }

        /// <summary>
        /// Редактирование уже созданной заметки 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="note"></param>
        /// <returns></returns>
        [TxRoute("editNote")]
        public async Task<IHandlerResult> EditNote(long id, string note)
        {
            // The same rules as AddNote: the text must be non-empty and at most 500 characters.
            if (string.IsNullOrEmpty(note))
                return BadRequestResult("Заметка не может быть пустой!");
            if (note.Length > 500)
                return BadRequestResult("Заметка не может иметь длину больше 500 символов!");
            
            return await _mainRefErrorHandler.ProcessErrorAsync(OperationDesc.NoteEdit, async () =>
            {
                _logger.LogTrace($"Редактируем заметку с id [{id}]!");
                // Loads the existing entity so that only its Comment field changes before the
                // update. Its other fields keep their stored values.
                var comment = await _commentsRepo
                     .GetFirstWhereAsync(q => q.Id == id);
                // A missing id is turned into an exception inside the wrapper, so the error
                // processor decides what the caller receives.
                if (comment is null)
                    throw new Exception("По переданному id не найдено заметки!");
                comment.Comment = note;
                await _commentsRepo.UpdateAsync(comment);
                return OkResult();
            });
        }
        
        /// <summary>
        /// Удаление заметки
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [TxRoute("deleteNote")]
        public IHandlerResult DeleteNote(long id)
        {
            // Synchronous, unlike the add, edit and list endpoints. The repository call blocks
            // until the delete finishes.
            return _mainRefErrorHandler.ProcessError(OperationDesc.NoteDelete, ()=>
            {
                _logger.LogTrace($"Удаляем заметку с id [{id}]!");
                _commentsRepo.DeleteNoteById(id);
                return OkResult();
            });
        }

        /// <summary>
        /// Удаляем все заметки для определенного ДО
        /// </summary>
        /// <param name="idDocFlow"></param>
        /// <returns></returns>
        [TxRoute("deleteAllNotes")]
        public IHandlerResult DeleteAllNotes(long idDocFlow)
        {
            // Removes every note for the document flow in one repository call. The message is
            // logged at Information level, not Trace like the other endpoints.
            return _mainRefErrorHandler.ProcessError(OperationDesc.NotesDelete, () =>
            {
                _logger.LogInformation($"Удаляем заметки для ДО с id [{idDocFlow}]!");
                _commentsRepo.DeleteNotesByDocFlowId(idDocFlow);
                return OkResult();
            });
        }
        
        /// <summary>
        /// Получаем все заметки по документу
        /// </summary>
        /// <param name="idDocFlow"></param>
        /// <returns></returns>
        [TxRoute("getNotes")]
        public async Task<IHandlerResult> GetNotes(long idDocFlow) => await _mainRefErrorHandler.ProcessErrorAsync(OperationDesc.NotesGet, async () =>
        {
            _logger.LogTrace($"Получаем заметки для ДО с id [{idDocFlow}]!");
            // Filters by document flow in the repository, then sorts the loaded rows in memory.
            var data = await _commentsRepo.FindAllByWhereAsync(_ => _.IdDocFlow == idDocFlow);
            // Newest first. For example, notes dated the 1st and the 3rd come back with the 3rd
            // first.
            var ordered = data.OrderByDescending(q => q.Date);
            // The cast makes the result a sequence of CommentBase, whatever TComment a derived
            // class uses.
            var result = ordered.Select(q => (CommentBase)q);
            return OkResult(result);
        });

        /// <summary>
        /// Функция создания комментария (нужно для переопределения в наследуемыых класах для ФСС)
        /// </summary>
        /// <returns></returns>
        protected abstract TComment CreateComment(long idDocFlow, string comment, DateTime date);
    }
}
