/*
 * Supplies document flow lists: the list of groups, optionally narrowed by boxName, and one page
 * of document flows that can be filtered, sorted and searched. The list handler turns its route
 * arguments and an optional JSON search body into fetch parameters for the collector. Derived
 * controllers supply the collectors and can turn off search-string sanitizing. Both handlers run
 * inside the error processor, each under its own operation tag.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Controller.Shared.Infrastructure;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Helper.Static.Common.Serialization;
using Microsoft.AspNetCore.Mvc;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;
using Router.Shared.Support.WebView;
using Services.Shared.Interfaces;
using Services.Shared.Models;

namespace Controller.Shared;

/// <summary>
/// Базовый класс контроллера, предоставляющего информацию о списках пакетов по группам и организации
/// </summary>
public abstract class ListControllerBase<TDocFlow, TDocFlowData>:RouteHandlerBase where TDocFlow:DocFlowBase where TDocFlowData:DocFlowItem
{
    [TxRoute("groups")]
    public Task<IHandlerResult> Groups(string boxName = null)
    {
        return ErrorProcessor.ProcessErrorAsync(OperationDesc.Groups,async () =>
        {

            
            // A null boxName is passed to the collector as is.
            var groupList = await _groupCollector.CollectGroupList(boxName);
            
            
            return OkResult(groupList);

            


        });

    }
    [AddMissingContentType]
    [TxRoute("docFlows")]
    public Task<IHandlerResult> Get([FromBody] RouteMessage message,
                                    string sortColumnName = null,
                                    bool descending = false,
                                    string boxName = null,
                                    int idGroup = default,
                                    int take = 50,
                                    int offset = 0)
    {
        
        return ErrorProcessor.ProcessErrorAsync(OperationDesc.DocFlowsList, async () =>
                                                       {
                                                           SearchModel searchParams = null;

                                                           // Without a body, searchParams stays null and the
                                                           // collector receives no search model.
                                                           if (message != null && !string.IsNullOrEmpty(message.Body))
                                                           {
                                                               searchParams = message.Body.JsonDeserialize<SearchModel>();
                                                               // A body that deserializes to null counts as an
                                                               // error, not as an empty search.
                                                               if (searchParams == null)
                                                               {
                                                                   throw new InvalidOperationException(nameof(searchParams));
                                                               }

                                                               // Sanitizing runs only when there is a search string
                                                               // and the derived class has not turned it off
                                                               // through NeedSanitizeString.
                                                               if (!string.IsNullOrEmpty(searchParams.CommonSearchString) && NeedSanitizeString())
                                                               {
                                                                   searchParams.CommonSearchString = SanitizeString(searchParams.CommonSearchString);
                                                               }
                                                           }


                                                           // An empty or missing sortColumnName maps to
                                                           // OrderBy.None. Otherwise the name is matched to an
                                                           // OrderBy member ignoring case, so "date" and "Date"
                                                           // resolve alike. A name that matches no member makes
                                                           // Enum.Parse throw ArgumentException inside the
                                                           // error processor.
                                                           var docFlows = await DocFlowCollector.FetchDocFlows(
                                                                                 new DocFlowFetchParams
                                                                                 {
                                                                                     BoxName = boxName,
                                                                                     GroupId = idGroup,
                                                                                     IsSortDescending = descending,
                                                                                     Offset = offset,
                                                                                     Take = take,
                                                                                     OrderColumn =
                                                                                         string.IsNullOrEmpty(sortColumnName)
                                                                                             ? OrderBy.None
                                                                                             : Enum.Parse<OrderBy>(sortColumnName, true),
                                                                                     SearchModel = searchParams
                                                                                 });


                                                           return OkResult(docFlows);


                                                       });




    }
    
    /// <summary>
    /// Keeps only letters, digits and whitespace, in their original order, so "ab-c_1!" becomes
    /// "abc1" and "a b" stays "a b".
    /// </summary>
    private string SanitizeString(string str)
    {
        return new string(str.Where(x=>char.IsLetterOrDigit(x) || char.IsWhiteSpace(x)).ToArray());
    }

    /// <summary>
    /// Defaults to sanitizing; a derived controller overrides it to return false and pass the
    /// search string through unchanged.
    /// </summary>
    protected virtual bool NeedSanitizeString()
    {
        return true;
    }
    /// <summary>
    /// These fields are protected so derived controllers can reuse the collector and the error
    /// processor in their own handlers.
    /// </summary>
    protected readonly IDocFlowListCollector<TDocFlow, TDocFlowData> DocFlowCollector;
    protected readonly IHandleErrorProcessor ErrorProcessor;
    

    protected ListControllerBase(IHandleErrorProcessor errorProcessor, 
                                 IGroupCollector<TDocFlow> groupCollector,
                                 IDocFlowListCollector<TDocFlow, TDocFlowData> docFlowCollector)
    {
        ErrorProcessor = errorProcessor;
        _groupCollector = groupCollector;
        DocFlowCollector = docFlowCollector;
    }
    
    



    /// <summary>
    /// Used only by Groups; the document flow collector stays separate because list fetching needs
    /// the data item type as well.
    /// </summary>
    private readonly IGroupCollector<TDocFlow> _groupCollector;

}
