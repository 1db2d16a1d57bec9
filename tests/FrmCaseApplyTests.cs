/*
 * Tests the case-apply page end to end through PageClient. Each test starts from empty actMain and
 * actMainProd tables and seeds requests with Insert or through the page itself. It then posts the
 * form like a browser and checks the rendered grid, the field values and the alerts. Where it
 * matters, it also reads the database through psql.
 */
using System.Linq;
using Xunit;
using static PageClient;

// Runs against ./start's page and database; each test begins with no requests.
public class FrmCaseApplyTests
{
    /// <summary>
    /// Builds a request number the way Insert stores acmWordNum: RocYear followed by the number
    /// padded to four digits, so No(12) is RocYear then 0012.
    /// </summary>
    static string No(int no) => RocYear + no.ToString("0000");

    public FrmCaseApplyTests()
    {
        // xUnit makes a new instance for every test, so this delete runs before each one.
        Sql("Delete From actMain; Delete From actMainProd");
    }

    [Fact]
    public void AddingTwoRequestsListsBothWithNumbersRocDatesAndCount()
    {
        var page = new PageClient();
        Assert.Equal("D01", page.Fields["DDLWorkDep"]);
        Assert.Contains("<option value=\"D03\">資訊室</option>", page.Html);
        // Add posts BtnAdd and then BtnSave. Only the first request overrides DDLWorkDep, to D02,
        // which row 0 shows as 會計室.
        page.Add("影印紙", "1200", "DDLWorkDep", "D02").Add("碳粉", "800");
        Assert.Equal(new[] { No(1), No(2) }, page.Column(1));
        // Cells 2 to 5 of a row are the department name, the ROC date, the applicant and the memo.
        Assert.Equal(new[] { "會計室", RocToday, "王小明", "影印紙" }, page.Rows()[0].Skip(2).Take(4));
        Assert.Equal("2", page.Count);
        Assert.Equal(No(2), page.Fields["TBAcmWordNum"]);
        Assert.Equal("碳粉", page.Fields["TBAcmMemo"]);
        // After a save the page renders BtnSave disabled until a new add or edit.
        Assert.Contains("name=\"BtnSave\" value=\"存檔\" disabled", page.Html);
    }

    [Fact]
    public void ListWithAcmWordNumShowsThatRequestOnly()
    {
        Insert(1, "甲");
        Insert(2, "乙");
        Assert.Equal(new[] { No(2) }, new PageClient("?AcmWordNum=" + No(2)).Column(1));
    }

    [Fact]
    public void SaveWithEmptyMemoOrTextAmountShowsMessageAndSavesNothing()
    {
        var page = new PageClient().Post("BtnAdd");
        Assert.Equal(RocToday, page.Fields["TBAcmMarkDate"]);
        Assert.Equal("王小明", page.Fields["TBEmpName"]);
        // Each Post sends the fields of the previous response plus the overrides, so these three
        // saves differ only in the values named.
        Assert.True(page.Post("BtnSave", "TBAcmMemo", "", "TBAcmMoney", "100").Says("事由不可空白。"));
        Assert.True(page.Post("BtnSave", "TBAcmMemo", "紙", "TBAcmMoney", "abc").Says("金額須為數字。"));
        // Month 13 and day 40 are both out of range, so the date check rejects the value even
        // though the amount is valid.
        Assert.True(page.Post("BtnSave", "TBAcmMarkDate", "115/13/40", "TBAcmMoney", "5").Says("申請日期格式錯誤，請輸入民國年 yyy/MM/dd。"));
        Assert.Equal("0", Sql("Select Count(*) From actMain"));
    }

    [Fact]
    public void SaveThatFailsShowsTheErrorAndSavesNothing()
    {
        var page = new PageClient().Post("BtnAdd");
        // Request 1 is inserted after BtnAdd, and the save fails. The acmMemo check shows the
        // existing row is left as it was.
        Insert(1, "甲");
        Assert.Contains("alert('存檔失敗", page.Post("BtnSave", "TBAcmMemo", "乙", "TBAcmMoney", "5").Html);
        Assert.Equal("甲", Sql("Select acmMemo From actMain"));
    }

    [Fact]
    public void CancelSavesNothing()
    {
        var page = new PageClient().Post("BtnAdd").Post("BtnCancel", "TBAcmMemo", "紙", "TBAcmMoney", "100");
        Assert.Equal("0", Sql("Select Count(*) From actMain"));
        Assert.Empty(page.Rows());
        Assert.Equal("", page.Fields["TBAcmMemo"]);
    }

    [Fact]
    public void ChosenCategoryGroupIsSaved()
    {
        var page = new PageClient().Post("BtnAdd");
        Assert.Equal("1", page.Fields["TBCateGrpFlag"]);
        // The radio item is posted as the event target with value 2, as its auto-postback would
        // be. The hidden TBCateGrpFlag follows the choice.
        page.Post("CBCateGrpFlag$1", "CBCateGrpFlag", "2");
        Assert.Equal("2", page.Fields["TBCateGrpFlag"]);
        page.Post("BtnSave", "TBAcmMemo", "桌椅", "TBAcmMoney", "3000");
        Assert.Equal("2", Sql("Select acmCateGrpFlag From actMain"));
    }

    [Fact]
    public void SelectEditAndSaveShowsTheNewValues()
    {
        Insert(1, "甲");
        Insert(2, "乙");
        var page = new PageClient();
        page.Post(page.Links("選取")[1]);
        // Insert stores day 01 of month 12 by default, which the page shows as RocYear/12/01.
        Assert.Equal(new[] { No(2), RocYear + "/12/01", "乙", "100" }, new[] { "TBAcmWordNum", "TBAcmMarkDate", "TBAcmMemo", "TBAcmMoney" }.Select(f => page.Fields[f]));
        // The memo contains "<" to check that it survives HTML encoding in the field and the grid.
        page.Post("BtnEdit").Post("BtnSave", "TBAcmMemo", "丙<2", "TBAcmMoney", "250");
        Assert.Equal(new[] { "丙<2", "250" }, page.Rows()[1].Skip(5).Take(2));
        Assert.Equal(new[] { No(2), "丙<2" }, new[] { page.Fields["TBAcmWordNum"], page.Fields["TBAcmMemo"] });
    }

    [Fact]
    public void EditOrDeleteWithNothingSelectedAsksForARow()
    {
        Insert(1, "甲");
        var page = new PageClient();
        Assert.True(page.Post("BtnEdit").Says("請點選一筆資料。"));
        Assert.True(page.Post("BtnDelete").Says("請點選一筆資料。"));
        Assert.Equal("1", Sql("Select Count(*) From actMain"));
    }

    [Fact]
    public void DeleteRemovesTheSelectedRequestUntilNoneIsLeft()
    {
        Insert(1, "甲");
        Insert(2, "乙");
        var page = new PageClient();
        // Deleting twice empties the table. The third delete, with nothing listed, must give the
        // no-data message instead.
        page.Post(page.Links("選取")[0]).Post("BtnDelete");
        Assert.Equal(new[] { No(2) }, page.Column(1));
        Assert.Equal("1", page.Count);
        page.Post(page.Links("選取")[0]).Post("BtnDelete");
        Assert.True(page.Post("BtnDelete").Says("無資料可刪除"));
    }

    [Fact]
    public void FindByNumberMovesToItsPageAndRowOrSaysItIsUnknown()
    {
        // Twelve D02 requests fall in month 11 and one in month 10. Number 12 lands on the second
        // page of ten rows, next to number 11.
        for (int i = 1; i <= 12; i++) Insert(i, "紙", "D02", 11);
        Insert(13, "筆", "D02", 10);
        // TBSearchSql is both the event target and the posted value, as after a text-change
        // postback. Afterwards the box shows its prompt text again.
        var page = new PageClient().Post("TBSearchSql", "TBSearchSql", No(12));
        Assert.Equal(new[] { No(11), No(12) }, page.Column(1));
        Assert.Equal(new[] { No(12), "D02", "尋找動支編號" }, new[] { "TBAcmWordNum", "DDLSortDep", "TBSearchSql" }.Select(f => page.Fields[f]));
        Assert.True(page.Post("TBSearchSql", "TBSearchSql", "1159999").Says("查無此動支編號：1159999"));
    }

    [Fact]
    public void SearchListsTheMatchingRequests()
    {
        Insert(1, "影印紙");
        Insert(2, "碳粉", unitPass: "1");
        // TBFindSql carries a SQL condition on the alias M. This one keeps only memos containing
        // 粉.
        var page = new PageClient().Post("BtnSearch", "TBFindSql", "And M.acmMemo Like '%粉%'");
        Assert.Equal(new[] { No(2) }, page.Column(1));
        Assert.Equal(No(2), page.Post(page.Links("選取")[0]).Fields["TBAcmWordNum"]);
        // An empty condition lists both rows, including the one whose unit pass flag is 1.
        Assert.Equal(2, page.Post("BtnSearch", "TBFindSql", "").Rows().Count);
    }

    [Fact]
    public void FiltersNarrowTheList()
    {
        Insert(1, "甲", "D01", 11);
        Insert(2, "乙", "D02", 11);
        Insert(3, "丙", "D02", 12);
        Insert(4, "丁", "D02", 12, "1");
        var page = new PageClient();
        // Request 4 is missing by default because its unit pass flag is 1.
        Assert.Equal(new[] { No(1), No(2), No(3) }, page.Column(1));
        Assert.Equal(new[] { No(2), No(3) }, page.Post("DDLSortDep", "DDLSortDep", "D02").Column(1));
        // Fields still holds D02 from the previous response, so the month filter narrows the
        // department filter rather than replacing it.
        Assert.Equal(new[] { No(3) }, page.Post("DDLSortMonth", "DDLSortMonth", "12").Column(1));
        Assert.Equal(new[] { No(4) }, page.Post("DDLSortPassFlag", "DDLSortPassFlag", "1").Column(1));
    }

    [Fact]
    public void UnitApprovalModeListsByUnitPass()
    {
        Insert(1, "甲", unitPass: "1");
        Insert(2, "乙");
        Sql("Update actMain Set acmPassFlag='1' Where acmNo=2");
        // With ModFlag=5 the list follows acmUnitPassFlag. Row 2, which has acmPassFlag 1 but unit
        // pass 0, shows by default, and pass flag 1 shows row 1.
        var page = new PageClient("?ModFlag=5");
        Assert.Equal(new[] { No(2) }, page.Column(1));
        Assert.Equal(new[] { No(1) }, page.Post("DDLSortPassFlag", "DDLSortPassFlag", "1").Column(1));
    }

    [Fact]
    public void PagerListsTheNextRequests()
    {
        for (int i = 1; i <= 12; i++) Insert(i, "紙");
        var page = new PageClient();
        Assert.Equal(10, page.Rows().Count);
        // The grid shows ten rows per page, and its pager row spans all nine columns.
        Assert.Contains("colspan=\"9\"", page.Html);
        Assert.Equal(new[] { No(11), No(12) }, page.Post(page.Links("2")[0]).Column(1));
    }
}
