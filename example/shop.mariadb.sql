-- The example's MariaDB database, user, table and procedures; run as root: mariadb < shop.mariadb.sql
CREATE DATABASE IF NOT EXISTS fenromex;
CREATE USER IF NOT EXISTS 'fenromex'@'localhost' IDENTIFIED BY 'fenromex';
GRANT ALL ON fenromex.* TO 'fenromex'@'localhost';
USE fenromex;

DROP TABLE IF EXISTS Accounts;
CREATE TABLE Accounts (ID varchar(36) PRIMARY KEY, Owner varchar(100) NOT NULL, Balance int NOT NULL) ENGINE=InnoDB;

DROP PROCEDURE IF EXISTS AddAccount;
CREATE PROCEDURE AddAccount(IN p_id varchar(36), IN p_owner varchar(100), IN p_balance int)
  INSERT INTO Accounts (ID, Owner, Balance) VALUES (p_id, p_owner, p_balance);

DROP PROCEDURE IF EXISTS GetAccount;
CREATE PROCEDURE GetAccount(IN p_id varchar(36), OUT p_owner varchar(100), OUT p_balance int)
  SELECT Owner, Balance INTO p_owner, p_balance FROM Accounts WHERE ID = p_id;

DROP PROCEDURE IF EXISTS CountAccounts;
CREATE PROCEDURE CountAccounts(IN p_min int, OUT p_count int, OUT p_total int)
  SELECT COUNT(*), COALESCE(SUM(Balance), 0) INTO p_count, p_total FROM Accounts WHERE Balance >= p_min;

DROP PROCEDURE IF EXISTS ListAccounts;
CREATE PROCEDURE ListAccounts(IN p_min int)
  SELECT ID, Owner, Balance FROM Accounts WHERE Balance >= p_min ORDER BY ID;
