/*
 * Fetches the terms text without authentication from the configured address and wraps it in a
 * minimal HTML document for the web view. Any exception from the fetch is not caught here, so
 * WebViewSource stays unset.
 */
using AppFramework.Core.PageModels.Base;
using AppFramework.Core.Contracts.WebServices.ServiceExecutor;
using AppFramework.Core.Extensions;

namespace ParentApp.Core.PageModels.Settings
{
    public class TermsConditionsPageModel : PageModelBase
    {
        private readonly IServiceExecutor _serviceExecutor;
        private readonly AppFrameworkOptions _options;

        #region Public properties
        
        public WebViewSource WebViewSource
        {
            get;
            set
            {
                if (Equals(field, value))
                {
                    return;
                }

                field = value;
                OnPropertyChanged();
            }
        }

        #endregion

        #region Ctor

        public TermsConditionsPageModel(IServiceExecutor serviceExecutor, AppFrameworkOptions options)
        {
            _serviceExecutor = serviceExecutor;
            _options = options;
        }

        #endregion

        #region Overrides
        
        public override async Task InitializeAsync()
        {
            string termsDetails = await _serviceExecutor.GetAnonymousAsync(_options.TermsAndConditionsAddress);
            // The fetched text goes into the body unchanged, so any markup it contains is rendered
            // as HTML.
            string htmlSource = "<html><body> " + termsDetails + " </body></html>";
            
            WebViewSource = new HtmlWebViewSource { Html = htmlSource };
        }

        #endregion
    }
}
