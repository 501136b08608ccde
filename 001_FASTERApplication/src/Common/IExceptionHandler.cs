/*
 * Declares two exception handler contracts. The first takes a CSLA DataPortalException, a
 * SecurityException, or any exception with a message and params args. The second also takes two
 * Web Forms Label controls, one for the top and one for the bottom.
 */
namespace FASTER.Application.Common
{
    using Csla;
    using System;
    using System.Security;

   public interface IExceptionHandler
    {
        void HandleException(DataPortalException ex);

        void HandleException(SecurityException ex);

        void HandleException(Exception ex, string message);

        void HandleException(Exception ex, string message, params object[] args);
    }
public interface IFasterExceptionHandler
{
    void HandleException(Exception ex, string message, System.Web.UI.WebControls.Label exceptionLabelTop, System.Web.UI.WebControls.Label exceptionLabelBottom);

    void HandleException(Exception ex, string message, System.Web.UI.WebControls.Label exceptionLabelTop, System.Web.UI.WebControls.Label exceptionLabelBottom, params object[] args);

}
}
