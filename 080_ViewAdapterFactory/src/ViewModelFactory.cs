/*
 * Maps a pair of view model type and category to a concrete view model class and creates a new
 * instance of it through the service provider. The Window category covers nine types and the Page
 * category four. Every other pair ends in an exception.
 */
using Common.View.Models;
using Common.View.ViewModels;
using Fss.View;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PoA.View;
using Cyrovel.View;
using Rpn.View;
using SocFund.View;
using System;
using View.Factory.Interfaces;

namespace View.Adapter.Factory
{
    public class ViewModelFactory : IViewModelFactory
    {
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// The provider is only stored here. Each creation uses it to fill constructor parameters.
        /// </summary>
        public ViewModelFactory(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Создание моделей представления
        /// </summary>
        /// <param name="category"> Категория модели </param>
        /// <exception cref="NotSupportedException"> Если тип не поддерживается для категории </exception>
        /// <exception cref="NotImplementedException"> Если категория или тип не поддерживается </exception>
        public CommonViewModel CreateViewModel(ViewModelType type, ViewModelCategory category)
        {
            // Category is matched first, then type. For example, (CommonPoA, Page) throws
            // NotSupportedException, (DocEdit, Page) throws NotImplementedException with the
            // message "DocEdit", and an unknown category throws NotImplementedException naming the
            // category.
            return category switch
            {
                ViewModelCategory.Window
                    => type switch
                    {
                        ViewModelType.CommonRpn => GetViewModel<RpnCommonViewModelWindow>(),
                        ViewModelType.CommonCyrovel => GetViewModel<CyrovelCommonViewModelWindow>(),
                        ViewModelType.CommonFss => GetViewModel<FssCommonViewModelWindow>(),
                        ViewModelType.CommonPoA => GetViewModel<PoACommonViewModelWindow>(),
                        ViewModelType.CommonFssRequirements => GetViewModel<Fss.View.RequirementsCommonViewModelWindow>(),
                        ViewModelType.CommonSocFund => GetViewModel<SocFundCommonViewModelWindow>(),
                        ViewModelType.SocFundReport => GetViewModel<SocFundReportViewModel>(),
                        ViewModelType.DocDraft => GetViewModel<Common.View.ViewModels.Impl.DocDraftViewModel>(),
                        ViewModelType.DocEdit => GetViewModel<Common.View.ViewModels.Impl.EditDocViewModel>(),
                        _ => throw new NotImplementedException($"{type}"),
                    },
                ViewModelCategory.Page
                    => type switch
                    {
                        ViewModelType.CommonRpn => GetViewModel<RpnCommonViewModelPage>(),
                        ViewModelType.CommonCyrovel => GetViewModel<CyrovelCommonViewModelPage>(),
                        ViewModelType.CommonFss => GetViewModel<FssCommonViewModelPage>(),
                        ViewModelType.CommonSocFund => GetViewModel<SocFundCommonViewModelPage>(),
                        ViewModelType.CommonPoA => throw new NotSupportedException($"Не поддерживается создание {type} для {category}"),
                        _ => throw new NotImplementedException($"{type}"),
                    },
                _ => throw new NotImplementedException($"{category}"),
            };
        }


        /// <summary>
        /// ActivatorUtilities builds TViewModel even when it is not registered, resolving its
        /// constructor parameters from the provider. It returns a new instance on every call that
        /// the container does not track, so disposing it is left to the caller. The result is
        /// returned as its CommonViewModel base.
        /// </summary>
        private CommonViewModel GetViewModel<TViewModel>() where TViewModel : CommonViewModel
        {
            return ActivatorUtilities.CreateInstance<TViewModel>(_serviceProvider);
        }
    }
}
