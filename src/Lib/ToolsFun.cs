/*
 * Page helpers: queue a browser alert on the current page, find a list item's index by value or
 * text, and encode angle brackets before text is shown or put into query fragments.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ToolsFun
{
    public static class WebMsgFun
    {
        // 於目前頁面註冊 alert 訊息
        public static void Show(string parMsg)
        {
            Page _page = (Page)HttpContext.Current.Handler;
            // Assumes the current handler is a Page. The message text is also the script key, so
            // the same message registered twice in one request renders once.
            // JavaScriptStringEncode escapes quotes and line breaks for the alert literal.
            _page.ClientScript.RegisterStartupScript(typeof(WebMsgFun), parMsg, "alert('" + HttpUtility.JavaScriptStringEncode(parMsg) + "');", true);
        }
    }

    public static class WebDDListFun
    {
        // 依值(或文字)找出項目的索引，找不到為 -1
        public static int FindIdx(ref ListItemCollection parItems, string parValue, bool parByText)
        {
            // Looks the item up by text or by value, then takes its position in the same
            // collection.
            return parItems.IndexOf(parByText ? parItems.FindByText(parValue) : parItems.FindByValue(parValue));
        }
    }
}

namespace InformationSecurityDefense
{
    public static class Defense_XSS
    {
        // 編碼 < 與 >，引號保留(結果會組進 SQL 字串)
        public static string XSSHtmlEncode(string parText, int parLevel)
        {
            return (parText ?? "").Replace("<", "&lt;").Replace(">", "&gt;");
        }
    }
}
