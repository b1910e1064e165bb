-- Tables that the SQL in ComsStatic names: the login log and the pipe-point tables of layerExList.
CREATE TABLE IF NOT EXISTS userlogin (id serial, lgname text, lgtime text, lgip text, lgcup text);
CREATE TABLE IF NOT EXISTS userloginm (id serial, lgid integer, czms text, cztime text);
CREATE TABLE IF NOT EXISTS dvJD (bsm text);
CREATE TABLE IF NOT EXISTS dvFM (bsm text);
CREATE TABLE IF NOT EXISTS dvXFS (bsm text);
CREATE TABLE IF NOT EXISTS dvYL (bsm text);
CREATE TABLE IF NOT EXISTS dvLL (bsm text);
CREATE TABLE IF NOT EXISTS dvSZ (bsm text);
CREATE TABLE IF NOT EXISTS dvSB (bsm text);
CREATE TABLE IF NOT EXISTS dvSC (bsm text);
CREATE TABLE IF NOT EXISTS dvPQF (bsm text);
CREATE TABLE IF NOT EXISTS dvJY (bsm text);
