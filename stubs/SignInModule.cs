// Stand-in for the sign-in service: when the session has no UserNo, it signs in the user named by the SignIn* appSettings.
using System;
using System.Configuration;
using System.Web;

namespace Stubs
{
    public class SignInModule : IHttpModule
    {
        public void Init(HttpApplication app)
        {
            app.PostAcquireRequestState += delegate
            {
                if (app.Context.Session != null && app.Context.Session["UserNo"] == null)
                    foreach (string _key in new[] { "UserNo", "UserName", "DepNo", "TeamNo", "KidNum" })
                        app.Context.Session[_key] = ConfigurationManager.AppSettings["SignIn" + _key];
            };
        }

        public void Dispose()
        {
        }
    }
}
