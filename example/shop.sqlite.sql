DROP TABLE IF EXISTS Orders;
DROP TABLE IF EXISTS Customers;
CREATE TABLE Customers (ID varchar(36) PRIMARY KEY, Name varchar(100) NOT NULL);
CREATE TABLE Orders (ID varchar(36) PRIMARY KEY, Amount int NOT NULL, CustomerID varchar(36) REFERENCES Customers(ID));
