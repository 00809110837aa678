create table t_structure_reporttemplate (
    ID varchar(36) primary key,
    templateId varchar(36),
    applicationFieldId integer,
    applicationFieldName varchar(100),
    ApplicationFieldText varchar(400),
    DataType integer
)
