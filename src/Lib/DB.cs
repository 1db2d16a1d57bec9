/*
 * Static data access to PostgreSQL through Npgsql, plus helpers that build the actMain list query
 * and convert between Gregorian and Minguo dates. Every call opens its own connection from the
 * ConnStr connection string and returns either a DataTable or an affected-row count. Callers
 * assemble the whole SQL text, doubling single quotes where values are embedded. GetAllActMainDT
 * builds the list query that both CoreFun.ChkSearchAcmWordNumM and the page use. BaseBiz converts
 * dates for display and derives the account month from an entered date.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Npgsql;

namespace DB.BaseSql.DAT
{
    public static class MsDbFun
    {
        /// <summary>
        /// Returns a new, unopened connection on each call, so no connection or transaction state
        /// is shared between calls; the caller's using block disposes it.
        /// </summary>
        private static NpgsqlConnection GetConn()
        {
            return new NpgsqlConnection(ConfigurationManager.ConnectionStrings["ConnStr"].ConnectionString);
        }

        public static DataTable GetDataTable(string parSql)
        {
            DataTable _dt = new DataTable();
            // Fill opens the closed connection and closes it again itself, so no explicit Open is
            // needed here, unlike ExecSql.
            using (NpgsqlConnection _conn = GetConn())
                new NpgsqlDataAdapter(parSql, _conn).Fill(_dt);
            return _dt;
        }

        public static int ExecSql(string parSql)
        {
            using (NpgsqlConnection _conn = GetConn())
            {
                _conn.Open();
                // Returns the affected row count. Database exceptions propagate to the caller; the
                // page's SaveData turns them into "N".
                return new NpgsqlCommand(parSql, _conn).ExecuteNonQuery();
            }
        }

        // 該年度最大編號 + parInc
        public static int GetDbTableYearInc(string parTable, string parYearField, int parYear, string parNoField, int parInc, bool parLockFlag, ref SqlConnection parConn, ref SqlTransaction parTrans)
        {
            // Next number within a year: the highest parNoField among rows whose parYearField
            // equals parYear, 0 when there are none, plus parInc. For example, a highest value of
            // 41 with parInc 1 gives 42, and an empty year gives 1. Table and field names go into
            // the SQL exactly as passed.
            return Conversions.ToInteger(GetDataTable("Select IsNull(Max(" + parNoField + "),0)+" + parInc + " From " + parTable + " Where " + parYearField + "=" + parYear).Rows[0][0]);
        }
    }
}

namespace DB.Base.BIZ
{
    public static class BaseBiz
    {
        // 西元 yyyy/MM/dd 轉民國 yyy/MM/dd
        public static string WDateToCDate(string parWDate)
        {
            DateTime _date;
            // Only an exact yyyy/MM/dd string is converted. Anything else, such as empty text or a
            // value with a time part, is returned unchanged.
            if (!DateTime.TryParseExact(parWDate, "yyyy/MM/dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _date))
                return parWDate;
            // Subtracts 1911 from the year and formats it as three digits, then appends the
            // original month and day: year 2020 gives "109" and year 1915 gives "004".
            return Strings.Format(_date.Year - 1911, "000") + _date.ToString("/MM/dd", CultureInfo.InvariantCulture);
        }

        // 民國日期的會計月份與西元日期；日期空白或不正確時為傳入月份、西元日期空白
        public static void GetAccountDate(string parCDate, int parYear, int parMonth, ref int mm1, ref int mm2, ref string dateCont)
        {
            string[] _part = Strings.Trim(parCDate).Split('/');
            int _year;
            DateTime _date;
            // Takes yyy/M/d with or without leading zeros after trimming the whole text, adds 1911
            // to the year and parses the result as a Gregorian date. For example, "113/3/5"
            // becomes 2024/3/5, so mm1 = mm2 = 3 and dateCont = "2024/03/05".
            if (_part.Length == 3 && int.TryParse(_part[0], out _year) && DateTime.TryParseExact((_year + 1911) + "/" + _part[1] + "/" + _part[2], "yyyy/M/d", CultureInfo.InvariantCulture, DateTimeStyles.None, out _date))
            {
                mm1 = mm2 = _date.Month;
                dateCont = _date.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
            }
            else
            {
                // Fallback when the text is empty or not a real date, for example "113/2/30": both
                // months become parMonth and dateCont becomes "", which CheckAllInputData reports
                // as a bad date.
                mm1 = mm2 = parMonth;
                dateCont = "";
            }
        }
    }
}

namespace DB.BasicData.DAT
{
    public static class BasicDataFun
    {
        public static DataTable GetDepDT()
        {
            // Every department with its depNo and depName, sorted by depNo; the page binds both
            // department drop-downs to this table.
            return DB.BaseSql.DAT.MsDbFun.GetDataTable("Select depNo, depName From basDep Order By depNo");
        }
    }
}

namespace DB.ActFun.DAT
{
    public static class BaseAct
    {
        private static string SqlText(string parText)
        {
            // Doubles single quotes so the text stays inside a '...' literal; for example, it's
            // becomes it''s.
            return parText.Replace("'", "''");
        }

        // 動支清單：月份 parSMonth 為 0 時只取 parEMonth，parEMonth 為 0 時不限月份；字串條件空白不限
        public static DataTable GetAllActMainDT(int parAcmYear, string parKidNum, int parAcmNo1, int parAcmNo, string parAcmWordNum, string parPassFlag, int parSMonth, int parEMonth, string parEmpNo, string parWorkUnitNo, string parBgtUnitNo, int parPayYear, int parPayNo, int parPayNo1, int parPrjNo, string parField, string parWhereTxt, string parOrderTxt, string parCloseFlag, string parSDate, string parEDate, string parAtkCode, string parShowFlag)
        {
            // Rows are always limited to the given year. basDep is left-joined on the work unit,
            // so a row without a matching department still appears, with a null depName.
            string _sql = "Select M.*, D.depName From actMain M Left Join basDep D On D.depNo=M.acmWorkUnitNo Where M.acmYear=" + parAcmYear;
            if (!string.IsNullOrEmpty(parKidNum)) _sql += " And M.acmKidNum='" + SqlText(parKidNum) + "'";
            // Only a positive acmNo filters; callers pass -1 or 0 to list every number.
            if (parAcmNo > 0) _sql += " And M.acmNo=" + parAcmNo;
            if (!string.IsNullOrEmpty(parAcmWordNum)) _sql += " And M.acmWordNum='" + SqlText(parAcmWordNum) + "'";
            // parEMonth 0 means no month filter. With parSMonth 3 and parEMonth 5 the condition is
            // Between 3 And 5; with parSMonth 0 and parEMonth 7 it is acmMonth=7.
            if (parEMonth != 0) _sql += parSMonth == 0 ? " And M.acmMonth=" + parEMonth : " And M.acmMonth Between " + parSMonth + " And " + parEMonth;
            if (!string.IsNullOrEmpty(parWorkUnitNo)) _sql += " And M.acmWorkUnitNo='" + SqlText(parWorkUnitNo) + "'";
            if (!string.IsNullOrEmpty(parBgtUnitNo)) _sql += " And M.acmBgtUnitNo='" + SqlText(parBgtUnitNo) + "'";
            // parWhereTxt is appended without parentheses after the built conditions, so it must
            // start with And or Or. An empty parOrderTxt sorts by acmNo.
            _sql += " " + parWhereTxt + " Order By " + (string.IsNullOrEmpty(parOrderTxt) ? "M.acmNo" : parOrderTxt);
            return DB.BaseSql.DAT.MsDbFun.GetDataTable(_sql);
        }
    }
}

namespace DB.ActComFun.DAT
{
    public static class CoreFun
    {
        // 檢查動支編號：OK 時傳回單位、編號與月份
        public static string ChkSearchAcmWordNumM(int parAcmYear, string parAcmWordNum, string parModFlag, string parDepNo, string parKidNum, string parBgtKind, string parTableKind, string parLoadSortDepFlag, string parShowNotUnitPass, ref string parBgtUnitNo, ref int parAcmNo, ref int parEMonth, ref int parSMonth, ref string parField)
        {
            // A blank budget kind adds no condition; rows with a null kind compare as '0'.
            string _whereTxt = string.IsNullOrEmpty(parBgtKind) ? "" : " And IsNull(M.acmBgtKind,'0')='" + parBgtKind.Replace("'", "''") + "'";
            // Searches by word number only: acmNo -1 and both months 0 turn those filters off, and
            // only the first matching row is used.
            DataTable _dt = DB.ActFun.DAT.BaseAct.GetAllActMainDT(parAcmYear, parKidNum, 0, -1, parAcmWordNum, "-1", 0, 0, null, null, null, -1, 0, 0, -1, parField, _whereTxt, null, "0", null, null, null, "1");
            if (_dt.Rows.Count == 0) return "查無此動支編號：" + parAcmWordNum;
            DataRow _dr = _dt.Rows[0];
            // In modes 2 and 3 with ShowNotUnitPass "0", a row whose unit pass flag is not "1" is
            // rejected with its own message.
            if ((parModFlag == "2" || parModFlag == "3") && parShowNotUnitPass == "0" && Conversions.ToString(_dr["acmUnitPassFlag"]) != "1")
                return "此動支編號單位尚未核章：" + parAcmWordNum;
            // LoadSortDepFlag "0" returns the work unit; any other value returns the budget unit.
            parBgtUnitNo = Conversions.ToString(_dr[parLoadSortDepFlag == "0" ? "acmWorkUnitNo" : "acmBgtUnitNo"]);
            parAcmNo = Conversions.ToInteger(_dr["acmNo"]);
            parEMonth = Conversions.ToInteger(_dr["acmMonth"]);
            // A start month of 0 makes the caller's next GetAllActMainDT call filter on acmMonth
            // equal to the returned month.
            parSMonth = 0;
            return "OK";
        }
    }
}
