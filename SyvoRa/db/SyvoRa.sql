-- SyvoRa's tables and the stored procedures that its repositories call, for MariaDB.
-- Inside a procedure a parameter hides a column of the same name, so columns are always written
-- with their table's alias.

CREATE TABLE tbl_users (
    userid INT AUTO_INCREMENT PRIMARY KEY,
    usergroupid INT NOT NULL,
    teamid INT NOT NULL,
    fname VARCHAR(50),
    lname VARCHAR(50),
    fullname VARCHAR(101),
    loginid VARCHAR(50) NOT NULL UNIQUE,
    email VARCHAR(100),
    password VARCHAR(255),
    status INT NOT NULL DEFAULT 1,
    accept_chats BOOLEAN NOT NULL DEFAULT FALSE,
    loggedin BOOLEAN NOT NULL DEFAULT FALSE,
    active_chats INT NOT NULL DEFAULT 0,
    jobdescription VARCHAR(1000),
    role VARCHAR(50),
    roletype VARCHAR(50) NOT NULL DEFAULT 'system',
    loginusingemail BOOLEAN NOT NULL DEFAULT FALSE,
    createddate DATETIME NOT NULL,
    updateddate DATETIME NOT NULL
);

CREATE TABLE tbl_user_meta (
    userid INT NOT NULL,
    metaname VARCHAR(100) NOT NULL,
    metavalue VARCHAR(1000)
);

CREATE TABLE tbl_teams (
    teamid INT PRIMARY KEY,
    groupid INT NOT NULL,
    name VARCHAR(100)
);

CREATE TABLE tbl_assets (
    assetid VARCHAR(200) NOT NULL,
    name VARCHAR(200),
    teamid INT NOT NULL,
    groupid INT NOT NULL,
    channelid INT NOT NULL
);

CREATE TABLE tbl_chat_list (
    chatid BIGINT AUTO_INCREMENT PRIMARY KEY,
    convid VARCHAR(100) NOT NULL,
    aliaschatid VARCHAR(100),
    date_create DATETIME NOT NULL,
    date_update DATETIME,
    status INT NOT NULL,
    channelid INT NOT NULL,
    mobileno VARCHAR(250),
    agentid BIGINT,
    chatgrpid INT NOT NULL,
    groupid INT NOT NULL,
    socialid VARCHAR(200)
);

CREATE TABLE tbl_tags (
    tagid INT AUTO_INCREMENT PRIMARY KEY,
    tagname VARCHAR(100) NOT NULL,
    parentid INT NOT NULL,
    status INT NOT NULL DEFAULT 1
);

CREATE TABLE tbl_chat_tags (
    chatid BIGINT NOT NULL,
    tagid INT NOT NULL,
    createddate DATETIME
);

CREATE TABLE tbl_chat_list_meta (
    chatid BIGINT NOT NULL,
    metaname VARCHAR(100) NOT NULL,
    metavalue VARCHAR(1000),
    createddate DATETIME NOT NULL
);

CREATE TABLE tbl_chat_messages (
    id BIGINT AUTO_INCREMENT PRIMARY KEY,
    chatid BIGINT NOT NULL,
    type VARCHAR(10) NOT NULL,
    text TEXT,
    attachmenttype VARCHAR(20),
    attachmenturl VARCHAR(1000),
    sender VARCHAR(250),
    agent VARCHAR(250),
    createddate DATETIME NOT NULL
);

CREATE TABLE tbl_chat_customer_profile (
    id BIGINT AUTO_INCREMENT PRIMARY KEY,
    customerid VARCHAR(250),
    name VARCHAR(250),
    groupid INT
);

CREATE TABLE tbl_chat_customer_meta (
    accountid VARCHAR(250) NOT NULL,
    teamid INT NOT NULL,
    profileid BIGINT NOT NULL,
    channelid INT,
    socialid VARCHAR(200)
);

CREATE TABLE tbl_livechat_widgets (
    appid VARCHAR(200) PRIMARY KEY,
    teamid INT NOT NULL,
    timezone VARCHAR(100),
    clientkey VARCHAR(200),
    button_shape VARCHAR(50),
    button_color VARCHAR(50),
    headertext VARCHAR(250),
    bylinetext VARCHAR(250),
    buttontext VARCHAR(250),
    widgetcolor VARCHAR(50),
    isemojienable BOOLEAN,
    name VARCHAR(250),
    site_url VARCHAR(500) NOT NULL,
    wt_type INT,
    wt_type_enabled BOOLEAN,
    text_color VARCHAR(50),
    logo_path VARCHAR(500),
    visble_on_wh BOOLEAN
);

CREATE TABLE tbl_livechat_visible_hours (
    appid VARCHAR(200) NOT NULL,
    weekday INT NOT NULL,
    starttime TIME,
    endtime TIME,
    status INT NOT NULL DEFAULT 1
);

CREATE TABLE tbl_livechat_blocked_ips (
    appid VARCHAR(200) NOT NULL,
    ip_range_start VARCHAR(50) NOT NULL,
    ip_range_end VARCHAR(50) NOT NULL
);

CREATE TABLE tbl_livechat_survey_fields (
    id BIGINT PRIMARY KEY,
    appid VARCHAR(200) NOT NULL,
    name VARCHAR(30) NOT NULL,
    description VARCHAR(250),
    is_profile_type BOOLEAN NOT NULL DEFAULT FALSE,
    field_type INT NOT NULL,
    data_type INT NOT NULL DEFAULT 1,
    is_mandatory BOOLEAN NOT NULL DEFAULT FALSE,
    cond_field_id BIGINT,
    operator INT,
    value VARCHAR(250),
    status INT NOT NULL DEFAULT 1,
    created_date DATETIME NOT NULL
);

CREATE TABLE tbl_livechat_survey_options (
    field_id BIGINT NOT NULL,
    name VARCHAR(250),
    value VARCHAR(250)
);

CREATE TABLE tbl_livechat_ooo (
    appid VARCHAR(200) NOT NULL,
    weekday INT NOT NULL,
    starttime TIME NOT NULL,
    endtime TIME NOT NULL,
    ooomsg TEXT
);

CREATE TABLE tbl_livechat_visitors (
    appid VARCHAR(200) NOT NULL,
    browserthumbprint VARCHAR(200) NOT NULL,
    threadid VARCHAR(2000) NOT NULL,
    name VARCHAR(250),
    email VARCHAR(250)
);

CREATE TABLE tbl_livechat_survey_data (
    appid VARCHAR(200) NOT NULL,
    browserthumbprint VARCHAR(200) NOT NULL,
    threadid VARCHAR(2000) NOT NULL,
    isprofiledata BOOLEAN NOT NULL,
    fieldname VARCHAR(30) NOT NULL,
    value VARCHAR(250)
);

CREATE TABLE tbl_fc_requests (
    id INT AUTO_INCREMENT PRIMARY KEY,
    groupid INT NOT NULL,
    srctrigger INT,
    customerid VARCHAR(250) NOT NULL,
    actualcustomerid VARCHAR(250) NOT NULL,
    queuestatus INT NOT NULL,
    reqbyuserid VARCHAR(100),
    reqtime DATETIME NOT NULL
);

DELIMITER //

-- Agents and users

CREATE PROCEDURE spChat_API_GetUsers_V1(IN TeamId INT, IN AcceptingChats BOOLEAN, IN Status INT)
BEGIN
    SELECT u.userid, u.createddate, u.updateddate, u.fname, u.lname, u.loginid, u.email, u.status,
           u.accept_chats, u.active_chats
    FROM tbl_users u
    WHERE u.teamid = TeamId
      AND (AcceptingChats IS NULL OR u.accept_chats = AcceptingChats)
      AND (Status IS NULL OR u.status = Status)
    ORDER BY u.userid;
END //

CREATE PROCEDURE spChat_API_GetUserMeta(IN UserId INT)
BEGIN
    SELECT m.metaname, m.metavalue FROM tbl_user_meta m WHERE m.userid = UserId;
END //

CREATE PROCEDURE spChat_API_GetUser_V1(IN TeamId INT, IN UserId INT)
BEGIN
    SELECT u.userid, u.createddate, u.updateddate, u.fname, u.lname, u.loginid, u.email, u.status,
           u.accept_chats, u.active_chats, u.jobdescription, u.role, CAST(u.usergroupid AS CHAR) AS `group`,
           CAST(u.teamid AS CHAR) AS team, u.roletype, u.loginusingemail
    FROM tbl_users u
    WHERE u.teamid = TeamId AND u.userid = UserId;
    CALL spChat_API_GetUserMeta(UserId);
END //

CREATE PROCEDURE spChat_API_GetUser_V2(IN TeamId INT, IN UserId INT)
BEGIN
    SELECT u.userid AS Id, u.createddate AS CreatedAt, u.updateddate AS UpdatedAt, u.fname AS FirstName,
           u.lname AS LastName, u.loginid AS LoginId, u.email AS EmailId,
           IF(u.status = 1, 'active', 'disabled') AS Status, u.loggedin AS LoggedIn,
           u.accept_chats AS AcceptingChats, u.active_chats AS ActiveChats, u.jobdescription AS JobDescription,
           u.loginusingemail AS LoginUsingEmail, u.roletype AS RoleType
    FROM tbl_users u
    WHERE u.teamid = TeamId AND u.userid = UserId;
    CALL spChat_API_GetUserMeta(UserId);
END //

-- Keeps "KEY^value|KEY^value" as the user's custom attributes, in place of those it had.
CREATE PROCEDURE spChat_API_SaveUserMeta(IN UserId INT, IN CustomAttributes TEXT)
BEGIN
    DECLARE pair TEXT;
    DELETE m FROM tbl_user_meta m WHERE m.userid = UserId;
    WHILE IFNULL(CustomAttributes, '') <> '' DO
        SET pair = SUBSTRING_INDEX(CustomAttributes, '|', 1);
        INSERT INTO tbl_user_meta (userid, metaname, metavalue)
        VALUES (UserId, SUBSTRING_INDEX(pair, '^', 1), SUBSTRING(pair, LOCATE('^', pair) + 1));
        SET CustomAttributes = SUBSTRING(CustomAttributes, CHAR_LENGTH(pair) + 2);
    END WHILE;
END //

-- NewUserId stays NULL when the login id is taken.
CREATE PROCEDURE spChat_API_InsertUser(IN UserGroupId INT, IN TeamId INT, IN FirstName VARCHAR(50),
    IN LoginId VARCHAR(50), IN LastName VARCHAR(50), IN FullName VARCHAR(101), IN EmailId VARCHAR(100),
    IN AcceptingChats BOOLEAN, IN Password VARCHAR(255), IN JobDescription VARCHAR(1000), IN Role VARCHAR(50),
    IN LoginUsingEmail BOOLEAN, IN CustomAttributes TEXT, OUT NewUserId INT)
BEGIN
    SET NewUserId = NULL;
    IF NOT EXISTS (SELECT 1 FROM tbl_users u WHERE u.loginid = LoginId) THEN
        INSERT INTO tbl_users (usergroupid, teamid, fname, lname, fullname, loginid, email, password,
            accept_chats, jobdescription, role, loginusingemail, createddate, updateddate)
        VALUES (UserGroupId, TeamId, FirstName, LastName, FullName, LoginId, EmailId, Password,
            AcceptingChats, JobDescription, Role, LoginUsingEmail, NOW(), NOW());
        SET NewUserId = LAST_INSERT_ID();
        CALL spChat_API_SaveUserMeta(NewUserId, CustomAttributes);
    END IF;
END //

CREATE PROCEDURE spChat_API_CreateUser_V2(IN UserGroupId INT, IN TeamId INT, IN FirstName VARCHAR(50),
    IN LoginId VARCHAR(50), IN LastName VARCHAR(50), IN FullName VARCHAR(101), IN EmailId VARCHAR(100),
    IN AcceptingChats BOOLEAN, IN Password VARCHAR(255), IN JobDescription VARCHAR(1000), IN Role VARCHAR(50),
    IN LoginUsingEmail BOOLEAN, IN CustomAttributes TEXT)
BEGIN
    DECLARE NewUserId INT;
    CALL spChat_API_InsertUser(UserGroupId, TeamId, FirstName, LoginId, LastName, FullName, EmailId,
        AcceptingChats, Password, JobDescription, Role, LoginUsingEmail, CustomAttributes, NewUserId);
    IF NewUserId IS NOT NULL THEN
        CALL spChat_API_GetUser_V1(TeamId, NewUserId);
    END IF;
END //

CREATE PROCEDURE spChat_API_CreateUser_V3(IN UserGroupId INT, IN TeamId INT, IN FirstName VARCHAR(50),
    IN LoginId VARCHAR(50), IN LastName VARCHAR(50), IN FullName VARCHAR(101), IN EmailId VARCHAR(100),
    IN AcceptingChats BOOLEAN, IN Password VARCHAR(255), IN JobDescription VARCHAR(1000), IN Role VARCHAR(50),
    IN LoginUsingEmail BOOLEAN, IN CustomAttributes TEXT)
BEGIN
    DECLARE NewUserId INT;
    CALL spChat_API_InsertUser(UserGroupId, TeamId, FirstName, LoginId, LastName, FullName, EmailId,
        AcceptingChats, Password, JobDescription, Role, LoginUsingEmail, CustomAttributes, NewUserId);
    IF NewUserId IS NOT NULL THEN
        CALL spChat_API_GetUser_V2(TeamId, NewUserId);
    END IF;
END //

CREATE PROCEDURE spChat_API_UpdateUser_V3(IN GroupId INT, IN TeamId INT, IN UserId INT, IN FirstName VARCHAR(50),
    IN LastName VARCHAR(50), IN FullName VARCHAR(101), IN Status INT, IN JobDescription VARCHAR(1000),
    IN LoginUsingEmail BOOLEAN, IN CustomAttributes TEXT, OUT UserExists BOOLEAN)
BEGIN
    SET UserExists = EXISTS (SELECT 1 FROM tbl_users u WHERE u.usergroupid = GroupId AND u.teamid = TeamId AND u.userid = UserId);
    IF UserExists THEN
        UPDATE tbl_users u
        SET u.fname = FirstName, u.lname = LastName, u.fullname = FullName, u.status = Status,
            u.jobdescription = JobDescription, u.loginusingemail = LoginUsingEmail, u.updateddate = NOW()
        WHERE u.userid = UserId;
        CALL spChat_API_SaveUserMeta(UserId, CustomAttributes);
    END IF;
END //

CREATE PROCEDURE spChat_API_UpdateUser_V4(IN GroupId INT, IN TeamId INT, IN UserId INT, IN FirstName VARCHAR(50),
    IN LastName VARCHAR(50), IN FullName VARCHAR(101), IN Status INT, IN JobDescription VARCHAR(1000),
    IN LoginUsingEmail BOOLEAN, IN CustomAttributes TEXT, OUT UserExists BOOLEAN)
BEGIN
    CALL spChat_API_UpdateUser_V3(GroupId, TeamId, UserId, FirstName, LastName, FullName, Status,
        JobDescription, LoginUsingEmail, CustomAttributes, UserExists);
    IF UserExists THEN
        CALL spChat_API_GetUser_V2(TeamId, UserId);
    END IF;
END //

-- WHERE is a condition that the API builds from UserFiltrationCriteria over the columns below; it
-- goes into the statement as it comes.
CREATE PROCEDURE spChat_API_GetUsers_V2(IN TEAMID INT, IN PAGENO INT, IN PAGESIZE INT, IN `WHERE` VARCHAR(6000))
BEGIN
    SET @query = CONCAT('SELECT A.*, COUNT(*) OVER () AS TotalCount FROM (',
        'SELECT u.userid AS Id, u.createddate AS CreatedAt, u.updateddate AS UpdatedAt, u.fname AS FirstName, ',
        'u.lname AS LastName, u.loginid AS LoginId, u.email AS EmailId, u.status AS UStatus, u.loggedin AS LoggedIn, ',
        'u.accept_chats AS AcceptingChats, u.active_chats AS ActiveChats FROM tbl_users u WHERE u.teamid = ?) A',
        IF(IFNULL(`WHERE`, '') = '', '', CONCAT(' WHERE ', `WHERE`)), ' ORDER BY A.Id LIMIT ?, ?');
    PREPARE stmt FROM @query;
    EXECUTE stmt USING TEAMID, (PAGENO - 1) * PAGESIZE, PAGESIZE;
    DEALLOCATE PREPARE stmt;
END //

-- Chats

CREATE PROCEDURE SPCHAT_API_CheckAssetDetails_V1(IN GROUPID BIGINT, IN TeamId BIGINT, IN channelId BIGINT,
    IN ASSETID VARCHAR(200), OUT retval INT)
BEGIN
    SET retval = EXISTS (SELECT 1 FROM tbl_assets a
        WHERE a.groupid = GROUPID AND a.teamid = TeamId AND a.channelid = channelId AND a.assetid = ASSETID);
END //

CREATE PROCEDURE SPCHAT_API_GET_TEAMDEATILS_V1(IN TEAMID BIGINT, IN USERGRPID BIGINT)
BEGIN
    SELECT t.teamid, t.groupid, t.name FROM tbl_teams t WHERE t.teamid = TEAMID AND t.groupid = USERGRPID;
    SELECT a.assetid, a.name, a.channelid FROM tbl_assets a WHERE a.teamid = TEAMID AND a.groupid = USERGRPID;
END //

-- retval 2 when every tag of the comma-separated list is an active tag of the team, else 1.
CREATE PROCEDURE SPCHAT_API_Checkteamtags_V1(IN TEAMID BIGINT, IN tags TEXT, OUT retval INT)
BEGIN
    DECLARE tag TEXT;
    SET retval = 2;
    WHILE IFNULL(tags, '') <> '' AND retval = 2 DO
        SET tag = SUBSTRING_INDEX(tags, ',', 1), tags = SUBSTRING(tags, CHAR_LENGTH(tag) + 2);
        IF NOT EXISTS (SELECT 1 FROM tbl_tags t WHERE t.parentid = TEAMID AND t.tagname = tag AND t.status = 1) THEN
            SET retval = 1;
        END IF;
    END WHILE;
END //

-- retval is the number of tags added to the chat, 0 for a chat the team doesn't have.
CREATE PROCEDURE SPCHAT_API_addchattags_V1(IN TEAMID BIGINT, IN CHATID BIGINT, IN tags TEXT, IN reqdate DATETIME,
    OUT retval INT)
BEGIN
    DECLARE tag TEXT;
    DECLARE id INT;
    SET retval = 0;
    IF EXISTS (SELECT 1 FROM tbl_chat_list c WHERE c.chatid = CHATID AND c.chatgrpid = TEAMID) THEN
        WHILE IFNULL(tags, '') <> '' DO
            SET tag = SUBSTRING_INDEX(tags, ',', 1), tags = SUBSTRING(tags, CHAR_LENGTH(tag) + 2);
            SET id = (SELECT MIN(t.tagid) FROM tbl_tags t WHERE t.parentid = TEAMID AND t.tagname = tag);
            IF id IS NULL THEN
                INSERT INTO tbl_tags (tagname, parentid, status) VALUES (tag, TEAMID, 1);
                SET id = LAST_INSERT_ID();
            END IF;
            IF NOT EXISTS (SELECT 1 FROM tbl_chat_tags ct WHERE ct.chatid = CHATID AND ct.tagid = id) THEN
                INSERT INTO tbl_chat_tags (chatid, tagid, createddate) VALUES (CHATID, id, reqdate);
                SET retval = retval + 1;
            END IF;
        END WHILE;
    END IF;
END //

-- Changes only what is given; the OUT values are the chat's as they were before.
CREATE PROCEDURE SPCHAT_API_updatechatstatus_V1(IN TEAMID BIGINT, IN convid VARCHAR(100), IN aliaschatid VARCHAR(100),
    IN assigne VARCHAR(100), IN status BIGINT, IN tags TEXT, IN reqdate DATETIME, OUT retval INT, OUT chatId BIGINT,
    OUT prevStatus INT, OUT prevAgentUserid BIGINT, OUT prevtags TEXT)
BEGIN
    DECLARE added INT;
    SELECT c.chatid, c.status, c.agentid INTO chatId, prevStatus, prevAgentUserid
    FROM tbl_chat_list c WHERE c.convid = convid AND c.chatgrpid = TEAMID LIMIT 1;
    SET retval = chatId IS NOT NULL, chatId = IFNULL(chatId, 0), prevStatus = IFNULL(prevStatus, 0);
    SET prevtags = (SELECT GROUP_CONCAT(t.tagname ORDER BY t.tagname) FROM tbl_chat_tags ct
        INNER JOIN tbl_tags t ON t.tagid = ct.tagid WHERE ct.chatid = chatId AND t.status = 1);
    IF retval = 1 THEN
        UPDATE tbl_chat_list c
        SET c.aliaschatid = IF(IFNULL(aliaschatid, '') = '', c.aliaschatid, aliaschatid),
            c.agentid = IF(IFNULL(assigne, '') = '', c.agentid, assigne),
            c.status = IF(IFNULL(status, 0) = 0, c.status, status),
            c.date_update = reqdate
        WHERE c.chatid = chatId;
        IF IFNULL(tags, '') <> '' THEN
            DELETE ct FROM tbl_chat_tags ct WHERE ct.chatid = chatId;
            CALL SPCHAT_API_addchattags_V1(TEAMID, chatId, tags, reqdate, added);
        END IF;
    END IF;
END //

CREATE PROCEDURE SPCHAT_API_GETCHATIDBYCONVID_V1(IN TEAMID BIGINT, IN convid VARCHAR(100), OUT retval BIGINT)
BEGIN
    SET retval = IFNULL((SELECT c.chatid FROM tbl_chat_list c WHERE c.convid = convid AND c.chatgrpid = TEAMID LIMIT 1), 0);
END //

CREATE PROCEDURE spChat_API_GetChatDetails_V1(IN TEAMID BIGINT, IN CONVID VARCHAR(100))
BEGIN
    DECLARE id BIGINT;
    SET id = (SELECT c.chatid FROM tbl_chat_list c WHERE c.convid = CONVID AND c.chatgrpid = TEAMID LIMIT 1);
    SELECT c.convid AS ChatId, c.aliaschatid AS AliasId, c.date_create AS CreatedAt, c.date_update AS UpdatedAt,
           c.channelid AS ChannelId, c.status AS CStatus, CAST(c.agentid AS CHAR) AS Assignee,
           IFNULL((SELECT TIMESTAMPDIFF(SECOND, m.createddate, NOW()) FROM tbl_chat_messages m
                   WHERE m.chatid = c.chatid ORDER BY m.createddate DESC, m.id DESC LIMIT 1), 0) AS AwaitingResponseSince,
           (SELECT GROUP_CONCAT(t.tagname ORDER BY t.tagname SEPARATOR '|') FROM tbl_chat_tags ct
                INNER JOIN tbl_tags t ON t.tagid = ct.tagid
                WHERE ct.chatid = c.chatid AND t.parentid = c.chatgrpid AND t.status = 1) AS TagDetails,
           (SELECT GROUP_CONCAT(CONCAT(lm.metaname, '{{^}}', lm.metavalue) ORDER BY lm.createddate SEPARATOR '{{|}}')
                FROM tbl_chat_list_meta lm WHERE lm.chatid = c.chatid) AS ChatMetaDetails,
           p.customerid AS CustomerId, p.name AS CustomerName, c.mobileno AS DestinationId,
           a.assetid AS AssetId, a.name AS AssetName
    FROM tbl_chat_list c
    LEFT JOIN tbl_chat_customer_meta cm ON cm.accountid = c.mobileno AND cm.teamid = c.chatgrpid
    LEFT JOIN tbl_chat_customer_profile p ON p.id = cm.profileid
    LEFT JOIN tbl_assets a ON a.channelid = c.channelid AND a.groupid = c.groupid AND a.assetid = c.socialid
    WHERE c.chatid = id;
    SELECT m.type AS Type, m.text AS Text, m.attachmenttype AS AttachmentType, m.attachmenturl AS AttachmentUrl,
           m.createddate AS Timestamp, m.sender AS Sender, m.agent AS Agent
    FROM tbl_chat_messages m WHERE m.chatid = id ORDER BY m.createddate, m.id;
END //

CREATE PROCEDURE SPCHAT_API_GET_CHATDEATILS_V1(IN CONVID VARCHAR(100), IN TEAMID BIGINT, OUT RETVAL BIGINT)
BEGIN
    SELECT c.* FROM tbl_chat_list c WHERE c.convid = CONVID AND c.chatgrpid = TEAMID;
    SET RETVAL = FOUND_ROWS() > 0;
END //

-- RETVAL 1 when the customer's profile was made for that destination, 0 when it was there.
CREATE PROCEDURE SPCHAT_API_CHECK_CUSTID_V1(IN GROUPID BIGINT, IN TEAMID BIGINT, IN CHANNELID BIGINT,
    IN SOCIALID VARCHAR(200), IN CUSTOMERID VARCHAR(250), IN DESTID VARCHAR(250), OUT RETVAL BIGINT)
BEGIN
    SET RETVAL = 0;
    IF NOT EXISTS (SELECT 1 FROM tbl_chat_customer_meta cm WHERE cm.accountid = DESTID AND cm.teamid = TEAMID) THEN
        INSERT INTO tbl_chat_customer_profile (customerid, groupid) VALUES (CUSTOMERID, GROUPID);
        INSERT INTO tbl_chat_customer_meta (accountid, teamid, profileid, channelid, socialid)
        VALUES (DESTID, TEAMID, LAST_INSERT_ID(), CHANNELID, SOCIALID);
        SET RETVAL = 1;
    END IF;
END //

-- Live-chat widget

-- OUTVAL 1 and the widget's settings, visible hours, blocked IP ranges, survey fields and their
-- options; 101 for an unknown key, 102 for a site on another host.
CREATE PROCEDURE spChat_API_GetLivechatWebsiteSettings_V1(IN SERVICEKEY VARCHAR(200), IN HOST VARCHAR(250), OUT OUTVAL INT)
BEGIN
    SET OUTVAL = (SELECT IF(SUBSTRING_INDEX(SUBSTRING_INDEX(SUBSTRING_INDEX(w.site_url, '://', -1), '/', 1), ':', 1) = HOST, 1, 102)
        FROM tbl_livechat_widgets w WHERE w.appid = SERVICEKEY);
    SET OUTVAL = IFNULL(OUTVAL, 101);
    IF OUTVAL = 1 THEN
        SELECT w.appid, w.clientkey, w.button_shape, w.button_color, w.headertext, w.bylinetext, w.buttontext,
               w.widgetcolor, w.isemojienable, w.name, w.site_url, w.wt_type, w.wt_type_enabled, w.text_color,
               w.logo_path, w.visble_on_wh
        FROM tbl_livechat_widgets w WHERE w.appid = SERVICEKEY;
        SELECT v.weekday, v.starttime, v.endtime, v.status FROM tbl_livechat_visible_hours v WHERE v.appid = SERVICEKEY;
        SELECT b.ip_range_start, b.ip_range_end FROM tbl_livechat_blocked_ips b WHERE b.appid = SERVICEKEY;
        SELECT f.id, f.name, f.description, f.is_profile_type, f.field_type, f.data_type, f.is_mandatory,
               f.cond_field_id, f.operator, f.value, f.status, f.created_date
        FROM tbl_livechat_survey_fields f WHERE f.appid = SERVICEKEY ORDER BY f.id;
        SELECT o.field_id, o.name, o.value FROM tbl_livechat_survey_options o
        INNER JOIN tbl_livechat_survey_fields f ON f.id = o.field_id WHERE f.appid = SERVICEKEY;
    END IF;
END //

CREATE PROCEDURE SPCHAT_API_GETWEBCHAT_TIMEZONE_V1(IN APPID VARCHAR(200), INOUT RETVAL VARCHAR(200))
BEGIN
    SET RETVAL = (SELECT w.timezone FROM tbl_livechat_widgets w WHERE w.appid = APPID);
END //

-- OUTVAL 1 and the out-of-office window that holds the time, else OUTVAL 2 and the number of the
-- team's agents that are logged in and accept chats.
CREATE PROCEDURE SPCHAT_GETLCOOOMSG_V2(IN SERVICEKEY VARCHAR(200), IN DAY INT, IN USERTIME TIME, IN HOST VARCHAR(250),
    OUT OUTVAL INT)
BEGIN
    IF EXISTS (SELECT 1 FROM tbl_livechat_ooo o
               WHERE o.appid = SERVICEKEY AND o.weekday = DAY AND USERTIME BETWEEN o.starttime AND o.endtime) THEN
        SET OUTVAL = 1;
        SELECT o.ooomsg, o.starttime, o.endtime FROM tbl_livechat_ooo o
        WHERE o.appid = SERVICEKEY AND o.weekday = DAY AND USERTIME BETWEEN o.starttime AND o.endtime LIMIT 1;
    ELSE
        SET OUTVAL = 2;
        SELECT COUNT(u.userid) AS agentavail FROM tbl_livechat_widgets w
        INNER JOIN tbl_users u ON u.teamid = w.teamid AND u.loggedin = 1 AND u.accept_chats = 1
        WHERE w.appid = SERVICEKEY;
    END IF;
END //

CREATE PROCEDURE spChat_UpdateLCEmailOrName_V1(IN APPID VARCHAR(200), IN BROWSERTHUBPRINT VARCHAR(200),
    IN THREADID VARCHAR(2000), IN ISNAME BOOLEAN, IN VALUE VARCHAR(250), OUT OUTVAL INT)
BEGIN
    SET OUTVAL = 101;
    IF EXISTS (SELECT 1 FROM tbl_livechat_widgets w WHERE w.appid = APPID) THEN
        IF NOT EXISTS (SELECT 1 FROM tbl_livechat_visitors v
                       WHERE v.appid = APPID AND v.browserthumbprint = BROWSERTHUBPRINT AND v.threadid = THREADID) THEN
            INSERT INTO tbl_livechat_visitors (appid, browserthumbprint, threadid) VALUES (APPID, BROWSERTHUBPRINT, THREADID);
        END IF;
        UPDATE tbl_livechat_visitors v
        SET v.name = IF(ISNAME, VALUE, v.name), v.email = IF(ISNAME, v.email, VALUE)
        WHERE v.appid = APPID AND v.browserthumbprint = BROWSERTHUBPRINT AND v.threadid = THREADID;
        SET OUTVAL = 100;
    END IF;
END //

CREATE PROCEDURE spChat_LCSurveyData_V1(IN APPID VARCHAR(200), IN BROWSERTHUBPRINT VARCHAR(200),
    IN THREADID VARCHAR(2000), IN ISPROFILEDATA BOOLEAN, IN FIELDNAME VARCHAR(30), IN VALUE VARCHAR(250), OUT OUTVAL INT)
BEGIN
    SET OUTVAL = 101;
    IF EXISTS (SELECT 1 FROM tbl_livechat_widgets w WHERE w.appid = APPID) THEN
        DELETE s FROM tbl_livechat_survey_data s
        WHERE s.appid = APPID AND s.browserthumbprint = BROWSERTHUBPRINT AND s.threadid = THREADID AND s.fieldname = FIELDNAME;
        INSERT INTO tbl_livechat_survey_data (appid, browserthumbprint, threadid, isprofiledata, fieldname, value)
        VALUES (APPID, BROWSERTHUBPRINT, THREADID, ISPROFILEDATA, FIELDNAME, VALUE);
        SET OUTVAL = 100;
    END IF;
END //

-- Queues a request to forget a customer; ChatId and AgentId are those of the customer's latest chat.
CREATE PROCEDURE spChat_ManageFCRequest_V2(IN GroupId INT, IN EXPSRCTRIGGER INT, IN CustomerId VARCHAR(250),
    IN ACTUALCUSTOMERID VARCHAR(250), IN EMPTYNV250 VARCHAR(250), IN QueueStatus INT, IN REQBYUSERID VARCHAR(100),
    IN REQTIME DATETIME, OUT OutVal INT, OUT ChatId INT, OUT AgentId VARCHAR(100))
BEGIN
    INSERT INTO tbl_fc_requests (groupid, srctrigger, customerid, actualcustomerid, queuestatus, reqbyuserid, reqtime)
    VALUES (GroupId, EXPSRCTRIGGER, CustomerId, ACTUALCUSTOMERID, QueueStatus, REQBYUSERID, REQTIME);
    SELECT c.chatid, c.agentid INTO ChatId, AgentId FROM tbl_chat_list c
    WHERE c.groupid = GroupId AND c.mobileno = CustomerId ORDER BY c.date_create DESC LIMIT 1;
    SET OutVal = 1;
END //

DELIMITER ;
