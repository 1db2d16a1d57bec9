-- FrmCaseApply's tables on PostgreSQL (standing in for SQL Server)
create function IsNull(anyelement, anyelement) returns anyelement as 'select coalesce($1, $2)' language sql immutable;

create table basDep (depNo varchar(10) primary key, depName varchar(50));
create table basUser (userName varchar(50) primary key, tel varchar(20));

create table actMain (
  acmYear int, acmNo int, acmWordNum varchar(7), acmTopWordNum varchar(20), acmKidNum varchar(2), acmBgtKind varchar(2),
  acmMarkDate varchar(10), acmMonth int, acmWorkUnitNo varchar(10), acmBgtUnitNo varchar(10), acmEmpNo varchar(10),
  acmWorkUserNo varchar(50), acmTeaCode varchar(10), acmMemo varchar(500), acmMoney numeric,
  acmPassFlag varchar(1), acmSecrearyFlag varchar(1), acmUnitPassFlag varchar(1), acmCateGrpFlag varchar(2),
  primary key (acmYear, acmNo));
create table actMainProd (acmYear int, acmNo int, acmProdAssFlag varchar(1));

insert into basDep values ('D01', '總務處'), ('D02', '會計室'), ('D03', '資訊室');
insert into basUser values ('王小明', '02-2345-6789');
