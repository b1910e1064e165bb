-- Tables that the SQL in ComsStatic names: the login log and the pipe-point tables of layerExList.
CREATE TABLE IF NOT EXISTS userlogin (id serial PRIMARY KEY, lgname varchar(50), lgtime varchar(32), lgip varchar(100), lgcup varchar(200));
CREATE TABLE IF NOT EXISTS userloginm (id serial PRIMARY KEY, lgid integer REFERENCES userlogin (id), czms text, cztime varchar(32));
CREATE TABLE IF NOT EXISTS dvJD (bsm varchar(50) PRIMARY KEY);
CREATE TABLE IF NOT EXISTS dvFM (bsm varchar(50) PRIMARY KEY);
CREATE TABLE IF NOT EXISTS dvXFS (bsm varchar(50) PRIMARY KEY);
CREATE TABLE IF NOT EXISTS dvYL (bsm varchar(50) PRIMARY KEY);
CREATE TABLE IF NOT EXISTS dvLL (bsm varchar(50) PRIMARY KEY);
CREATE TABLE IF NOT EXISTS dvSZ (bsm varchar(50) PRIMARY KEY);
CREATE TABLE IF NOT EXISTS dvSB (bsm varchar(50) PRIMARY KEY);
CREATE TABLE IF NOT EXISTS dvSC (bsm varchar(50) PRIMARY KEY);
CREATE TABLE IF NOT EXISTS dvPQF (bsm varchar(50) PRIMARY KEY);
CREATE TABLE IF NOT EXISTS dvJY (bsm varchar(50) PRIMARY KEY);
