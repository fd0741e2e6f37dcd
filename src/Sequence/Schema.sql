-- The three tables that Sequence keeps its processes in
create table T_API_QD_PROCESS (
  ID integer not null,
  NAME varchar(200)
);
create table T_API_QD_PROCESS_STEP (
  PROCESS_ID integer not null,
  ID integer not null,
  NAME varchar(200),
  TYPE integer,
  QUERY_NAME varchar(200),
  STEP_MODE varchar(50)
);
create table T_API_QD_PROCESS_STEP_PARAMS (
  PROCESS_ID integer not null,
  STEP_ID integer not null,
  ID integer,
  PARAMS_TYPE varchar(1),
  NAME varchar(200),
  PARAMS_VALUE varchar(4000)
);
