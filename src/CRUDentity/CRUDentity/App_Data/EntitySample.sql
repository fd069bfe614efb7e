CREATE TABLE dbo.Employee
(
    EmpID int NOT NULL PRIMARY KEY,
    Emp_Name nvarchar(50) NOT NULL,
    Emp_Address nvarchar(50) NOT NULL
)
GO

CREATE PROCEDURE dbo.InsertEmployee
    @ID int,
    @EmpName nvarchar(50),
    @EmpAddress nvarchar(50)
AS
    INSERT INTO dbo.Employee (EmpID, Emp_Name, Emp_Address) VALUES (@ID, @EmpName, @EmpAddress)
GO

CREATE PROCEDURE dbo.SelectEmployee
AS
    SELECT EmpID, Emp_Name, Emp_Address FROM dbo.Employee
GO

CREATE PROCEDURE dbo.UpdateEmployee
    @ID int,
    @EmpName nvarchar(50),
    @EmpAddress nvarchar(50)
AS
    UPDATE dbo.Employee SET Emp_Name = @EmpName, Emp_Address = @EmpAddress WHERE EmpID = @ID
GO

CREATE PROCEDURE dbo.deleteEmp
    @ID int
AS
    DELETE FROM dbo.Employee WHERE EmpID = @ID
GO
