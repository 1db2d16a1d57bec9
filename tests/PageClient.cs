/*
 * Plays a minimal browser for the page. One HttpClient with a cookie container keeps the ASP.NET
 * session across requests. Load scrapes each response into Html and Fields, and Post sends all of
 * Fields back as a form with __EVENTTARGET set. Every postback therefore carries exactly what the
 * last page rendered, plus the caller's overrides. The static Sql and Insert reach the database
 * directly through psql.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

// Drives the running page like a browser: GET, then post the form back with __EVENTTARGET and the current field values.
public class PageClient
{
    readonly HttpClient http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });
    readonly string url;
    public string Html;
    public Dictionary<string, string> Fields = new Dictionary<string, string>();

    /// <summary>
    /// The ROC year is the Gregorian year minus 1911, used for request numbers and shown dates.
    /// </summary>
    public static readonly int RocYear = DateTime.Today.Year - 1911;
    public static readonly string RocToday = RocYear + DateTime.Today.ToString("/MM/dd");

    public PageClient(string query = "")
    {
        url = "http://127.0.0.1:8080/FrmCaseApply.aspx" + query;
        Load(http.GetStringAsync(url).Result);
    }

    public PageClient Post(string target, params string[] nameValues)
    {
        // nameValues alternates name and value, so an odd-length array throws on its last name.
        for (int i = 0; i < nameValues.Length; i += 2) Fields[nameValues[i]] = nameValues[i + 1];
        Fields["__EVENTTARGET"] = target;
        var response = http.PostAsync(url, new FormUrlEncodedContent(Fields)).Result;
        Load(response.Content.ReadAsStringAsync().Result);
        // The assert comes after Load so that a failing status shows the returned page as its
        // message.
        Assert.True(response.IsSuccessStatusCode, Html);
        return this;
    }

    void Load(string html)
    {
        Html = html;
        // Clearing first means only controls on the new page are posted next time.
        Fields.Clear();
        foreach (Match m in Regex.Matches(html, "<input ([^>]*)>"))
        {
            var a = Attributes(m.Groups[1].Value);
            string type = a.GetValueOrDefault("type");
            // Submit buttons are skipped because the event target names the control that posted.
            // As in a browser, an unchecked box or radio sends nothing, and a checked checkbox
            // without a value sends "on".
            if (type != "submit" && (type is "text" or "hidden" || a.ContainsKey("checked")))
                Fields[a["name"]] = a.GetValueOrDefault("value", type == "checkbox" ? "on" : "");
        }
        foreach (Match m in Regex.Matches(html, "<textarea ([^>]*)>\r?\n?(.*?)</textarea>", RegexOptions.Singleline))
            Fields[Attributes(m.Groups[1].Value)["name"]] = WebUtility.HtmlDecode(m.Groups[2].Value);
        foreach (Match m in Regex.Matches(html, "<select ([^>]*)>(.*?)</select>", RegexOptions.Singleline))
        {
            var options = Regex.Matches(m.Groups[2].Value, "<option ([^>]*)>").Select(o => Attributes(o.Groups[1].Value));
            // Like a browser, a select with no selected option posts its first option. A select
            // with no options at all throws here.
            Fields[Attributes(m.Groups[1].Value)["name"]] = (options.FirstOrDefault(o => o.ContainsKey("selected")) ?? options.First())["value"];
        }
    }

    /// <summary>
    /// Only double-quoted attributes are read. Values are HTML-decoded.
    /// </summary>
    static Dictionary<string, string> Attributes(string tag) =>
        Regex.Matches(tag, "([\\w-]+)=\"([^\"]*)\"").ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));

    // DataGrid1's data rows, each as its cells' text
    public List<string[]> Rows() =>
        Regex.Matches(Regex.Match(Html, "id=\"DataGrid1\".*?</table>", RegexOptions.Singleline).Value, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline)
            .Select(r => Regex.Matches(r.Groups[1].Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline)
                .Select(c => WebUtility.HtmlDecode(Regex.Replace(c.Groups[1].Value, "<[^>]*>", "")).Trim()).ToArray())
            .Where(cells => cells.Length == 9).Skip(1).ToList();

    public List<string> Column(int index) => Rows().Select(r => r[index]).ToList();

    // postback targets of the links with this text
    public List<string> Links(string text) =>
        Regex.Matches(WebUtility.HtmlDecode(Html), "__doPostBack\\('([^']*)',''\\)\"[^>]*>" + text + "</a>").Select(m => m.Groups[1].Value).ToList();

    public string Count => Regex.Match(Html, "\"LBRecordCnt\">([^<]*)<").Groups[1].Value;

    public bool Says(string message) => Html.Contains("alert('" + message + "')");

    public PageClient Add(string memo, string money, params string[] nameValues) =>
        Post("BtnAdd").Post("BtnSave", new[] { "TBAcmMemo", memo, "TBAcmMoney", money }.Concat(nameValues).ToArray());

    // the database that ./start made, through psql
    public static string Sql(string sql)
    {
        // -tAc prints only the bare result, unaligned, so a count comes back as plain text such as
        // "2".
        var psql = Process.Start(new ProcessStartInfo("psql", new[] { "-h", "127.0.0.1", "-U", "caseapply", "-tAc", sql })
            { RedirectStandardOutput = true, Environment = { ["PGPASSWORD"] = "caseapply" } });
        string output = psql.StandardOutput.ReadToEnd().Trim();
        psql.WaitForExit();
        Assert.Equal(0, psql.ExitCode);
        return output;
    }

    /// <summary>
    /// acmWordNum uses the ROC year while acmMarkDate uses the Gregorian year. Insert(3, "丙",
    /// "D02", 12) gives RocYear0003 dated day 01 of month 12. A memo must not contain a single
    /// quote, since it goes into the SQL text as is.
    /// </summary>
    public static void Insert(int no, string memo, string dep = "D01", int month = 12, string unitPass = "0") =>
        Sql("Insert Into actMain (acmYear, acmNo, acmWordNum, acmKidNum, acmBgtKind, acmMarkDate, acmMonth, acmWorkUnitNo, acmBgtUnitNo, acmWorkUserNo, acmMemo, acmMoney, acmUnitPassFlag) " +
            $"Values ({RocYear}, {no}, '{RocYear}{no:0000}', '1', '1', '{DateTime.Today.Year}/{month:00}/01', {month}, '{dep}', 'D01', '王小明', '{memo}', 100, '{unitPass}')");
}
