/*
 * Copies job definitions held in a metadata database reached over ODBC into versioned snapshot
 * tables, and can rebuild a job under a new name from one of those snapshots. The constructor
 * builds the metadata connection, asking for a password if the repository flags one, and fixes the
 * log path. The Load handler fills the action list, choosing an action reloads the job list, and
 * one text box serves as either the version description or the new job name. Event handlers store
 * the choices in fields such as actionType, jobName, selectedVersionNo and versionDescription, and
 * okButton_Click reads them to pick versionAllJobs, versionJob or newJobFromVersion. Every query
 * goes through runSelect or runDmlSql on the one metadata connection, and both show any error and
 * post an application exit.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

namespace JobVersioning
{
    /// <summary>
    /// A single window that holds all UI state, SQL text and database calls. Values the user picks
    /// are passed between event handlers through the private fields below.
    /// </summary>
    public class JobVersioning : Form
    {
        /// <summary>
        /// Gives the assembly name used in folder, log and resource names, and the stream for the
        /// status images embedded in the assembly.
        /// </summary>
        private Assembly myAssembly = System.Reflection.Assembly.GetExecutingAssembly();
        private string redSeq;
        /// <summary>
        /// Short assembly name. It names the working folder and the log file, and is the prefix of
        /// embedded resource names, as in "&lt;name&gt;.error.jpg".
        /// </summary>
        private string thisAssemblyName;
        private ToolTip tt = new ToolTip();
        private string CommonApplicationData;
        private string workAppDir;
        private string logFileName;
        /// <summary>
        /// Receives the success message after each completed OK action and the per-item lines
        /// written by reportResults, always with logFileName as the target.
        /// </summary>
        private LogWriter log = new LogWriter();
        /// <summary>
        /// Each of these counters is how many leading rows of the matching array below
        /// reportResults walks and totals.
        /// </summary>
        private int createdTargetsCtr;
        private int createdTablesCtr;
        private int refreshedTablesCtr;
        /// <summary>
        /// Replaced in the constructor by a connection built from the DSN and credentials. Every
        /// metadata query and insert shares this one instance.
        /// </summary>
        private OdbcConnection metaOdbc = new OdbcConnection();
        private OdbcConnection targetOdbc = new OdbcConnection();
        /// <summary>
        /// Bound to actionsComboBox. It holds the sizing list from getAllDropDowns during Load,
        /// then the action list from getActions.
        /// </summary>
        private DataTable actionList = new DataTable();
        /// <summary>
        /// Trimmed action_name of the selected action, or "" until one is picked. It decides the
        /// label text, when OK is enabled and which branch okButton_Click runs.
        /// </summary>
        private string actionType = "";
        /// <summary>
        /// Bound to jobNameComboBox and reloaded from getJobs each time a job-related action is
        /// chosen.
        /// </summary>
        private DataTable jobList = new DataTable();
        /// <summary>
        /// Display text of the chosen job row, either the plain name or a version label. It appears
        /// in the message after a job is recreated.
        /// </summary>
        private string jobDisplayName = "";
        /// <summary>
        /// The wjc_name value of the chosen job row. It is "" for the blank row at the top of each
        /// job list.
        /// </summary>
        private string jobName = "";
        /// <summary>
        /// Copied from the text box on every change, so in new-job mode it holds the typed job name
        /// as well. versionObject reads it rather than taking a parameter.
        /// </summary>
        private string versionDescription = "";
        private string newJob = "";
        /// <summary>
        /// Version number of the chosen snapshot, kept as text; the blank row gives "0". It is only
        /// set in new-job mode.
        /// </summary>
        private string selectedVersionNo = "";
        /// <summary>
        /// reportResults prints columns 0 and 1 of each row; the first dimension fixes how many
        /// rows can be held.
        /// </summary>
        private string[,] createdTargets = new string[1000, 2];
        /// <summary>
        /// reportResults prints columns 0 and 1 of each row joined by a dot; the third column is
        /// not read there.
        /// </summary>
        private string[,] createdTables = new string[10000, 3];
        private string[,] refreshedTables = new string[10000, 3];

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox actionsComboBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox jobNameComboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox newJobName;
        private System.Windows.Forms.PictureBox tableNameStatus;

        #region Class Constructors

        /// <summary>
        /// The order matters. The connection must exist before the password flag can be read, and
        /// the folder must exist before anything is logged to it.
        /// </summary>
        public JobVersioning(string redSequence, string metaOdbcDsn, string metaUserName, string metaPassWord)
        {
            InitializeComponent();

            this.thisAssemblyName = myAssembly.GetName().Name;
            this.redSeq = redSequence;

            // The first connection uses the password passed in; it is only needed to read the
            // encryption flag.
            this.metaOdbc = this.getMetaOdbc(metaOdbcDsn, metaUserName, metaPassWord);
            string pwdEncStatus = this.getPasswordStatus();
            // "Y" means ws_meta_admin reports encrypted passwords, so the password passed in is
            // replaced by one typed by the user. If the prompt is cancelled the password becomes
            // "", and getMetaOdbc then leaves out the PWD part.
            if (pwdEncStatus == "Y")
            {
                metaPassWord = this.getMetaPassword();
                this.metaOdbc = this.getMetaOdbc(metaOdbcDsn, metaUserName, metaPassWord);
            }

            this.CommonApplicationData = this.getSpecialFolder("CommonApplicationData");
            // getSpecialFolder always returns a path ending in a backslash, so plain concatenation
            // gives a valid path. The directory is created, with any missing parents, on the next
            // line.
            this.workAppDir = this.CommonApplicationData + "CalvaNor\\" + this.thisAssemblyName;
            this.createMissingDirectory(this.workAppDir);

            // One log file per sequence value passed in. For example, with redSequence "42" the
            // name is "<workAppDir>\<assembly name>-42.log".
            this.logFileName = this.workAppDir + "\\" + this.thisAssemblyName + "-" + this.redSeq + ".log";
            // Both stay disabled until an action is chosen; actionsComboBox_SelectedIndexChanged
            // enables them.
            this.okButton.Enabled = false;
            this.jobNameComboBox.Enabled = false;
        }

        #endregion Class Constructors

        #region Assembly Utilities

        /// <summary>
        /// Builds but does not open the connection. Example: DSN "Meta", user "u" and an empty
        /// password give "DSN=Meta;UID=u". An empty user or password leaves that part out, so the
        /// DSN's own settings apply.
        /// </summary>
        private OdbcConnection getMetaOdbc(string metaOdbcDsn, string metaUserName, string metaPassWord)
        {
            OdbcConnection metaOdbc = new OdbcConnection();

            metaOdbc.ConnectionString = "DSN=" + metaOdbcDsn;
            if (!String.IsNullOrEmpty(metaUserName))
            {
                metaOdbc.ConnectionString += ";UID=" + metaUserName;
            }
            if (!String.IsNullOrEmpty(metaPassWord))
            {
                metaOdbc.ConnectionString += ";PWD=" + metaPassWord;
            }

            return metaOdbc;
        }

        /// <summary>
        /// Same pattern as getMetaOdbc, but the DSN, user and password come from the columns
        /// dc_odbc_source, dc_extract_userid and dc_extract_pwd of the row passed in.
        /// </summary>
        private OdbcConnection getTargetOdbc(DataRow targetConnection)
        {
            OdbcConnection targetOdbc = new OdbcConnection();

            targetOdbc.ConnectionString = "DSN=" + targetConnection["dc_odbc_source"].ToString();
            string targetUserName = targetConnection["dc_extract_userid"].ToString();
            if (!String.IsNullOrEmpty(targetUserName))
            {
                targetOdbc.ConnectionString += ";UID=" + targetUserName;
            }
            string targetPassWord = targetConnection["dc_extract_pwd"].ToString();
            if (!String.IsNullOrEmpty(targetPassWord))
            {
                targetOdbc.ConnectionString +=  ";PWD=" + targetPassWord;
            }

            return targetOdbc;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal; for example
        /// O'Neil becomes O''Neil. Null gives "". Values built into statements without it, such as
        /// version numbers, keys and timestamps, come from earlier queries.
        /// </summary>
        private string quoteSql(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Fills a new DataTable from the query. DbDataAdapter.Fill opens a closed connection and
        /// closes it again, so no explicit Open is needed here.
        /// </summary>
        private DataTable runSelect(string Query, OdbcConnection conOdbc, string statementName)
        {
            OdbcCommand conCommand;
            OdbcDataAdapter conAdapter;
            DataTable resultTable;

            try
            {
                conCommand = new OdbcCommand(Query, conOdbc);
                // A timeout of 0 means the command waits as long as the query takes.
                conCommand.CommandTimeout = 0;
                conAdapter = new OdbcDataAdapter(conCommand);
                resultTable = new DataTable();
                conAdapter.Fill(resultTable);
                return resultTable;
            }
            catch(Exception ex)
            {
                // Shows the statement label, the error, then the full SQL text, each in its own
                // box, before posting the exit.
                MessageBox.Show(statementName + ": " + ex.Message);
                MessageBox.Show(Query);
                MessageBox.Show("Click OK to exit");
                // Application.Exit only posts the exit, so this method still returns to its caller,
                // with an empty table.
                Application.Exit();
                return new DataTable();
            }
        }

        /// <summary>
        /// Runs one INSERT or other non-query statement and returns true on success. Callers chain
        /// these with &amp;&amp; so a false return stops the chain.
        /// </summary>
        private bool runDmlSql(string Query, OdbcConnection conOdbc, string statementName)
        {
            OdbcCommand conCommand = new OdbcCommand(Query, conOdbc);
            try
            {
                conCommand.CommandTimeout = 0;
                // ExecuteNonQuery needs an open connection, unlike Fill. It is closed again at
                // once because the same metaOdbc object is reused by the next call.
                conCommand.Connection.Open();
                conCommand.ExecuteNonQuery();
                conCommand.Connection.Close();
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(statementName + ": " + ex.Message);
                MessageBox.Show(Query);
                // Closing here keeps the shared connection closed for later calls. Opening a
                // connection that is already open throws.
                if (conCommand.Connection != null && conCommand.Connection.State == ConnectionState.Open)
                {
                    conCommand.Connection.Close();
                }
                MessageBox.Show("Click OK to exit");
                // The exit is only posted, so the caller stops on the false that is returned.
                Application.Exit();
                return false;
            }
        }

        /// <summary>
        /// Finds the Environment.SpecialFolder member whose name exactly matches folderName and
        /// returns its path. An unmatched name leaves the path "", so the result is just "\\". A
        /// trailing backslash is always added.
        /// </summary>
        public string getSpecialFolder(string folderName)
        {
            string folderPath = "";

            foreach (Environment.SpecialFolder folder in Enum.GetValues(typeof(Environment.SpecialFolder)))
            {
                if (folder.ToString() == folderName)
                {
                    folderPath = Environment.GetFolderPath(folder).Trim();
                }
            }

            if (!folderPath.EndsWith("\\"))
            {
                folderPath = folderPath + "\\";
            }

            return folderPath;
        }

        /// <summary>
        /// Directory.CreateDirectory also creates any missing parent folders. The return value says
        /// whether the folder exists afterwards; the constructor ignores it.
        /// </summary>
        public bool createMissingDirectory(string directoryName)
        {
            if (!Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }

            return Directory.Exists(directoryName);
        }

        #endregion Assembly Utilities

        #region Metadata Queries

        /// <summary>
        /// Reads the first row for ma_type 'E' and returns "Y" when ma_val_2 is '1', "N" for any
        /// other value, and "" when there is no such row or the query failed.
        /// </summary>
        private string getPasswordStatus()
        {
            string pwdEncStatus = "";
            string selectMetaAdmin = "SELECT CASE WHEN ma_val_2 = '1' THEN 'Y' ELSE 'N' END AS encPwd\r\n" +
                                    "                            FROM   ws_meta_admin\r\n" +
                                    "                            WHERE  ma_type = 'E'\r\n                ";

            DataTable rsMetaAdmin = this.runSelect(selectMetaAdmin, this.metaOdbc, "getPasswordStatus");
            if (rsMetaAdmin.Rows.Count > 0)
            {
                pwdEncStatus = rsMetaAdmin.Rows[0]["encPwd"].ToString();
            }

            return pwdEncStatus;
        }

        /// <summary>
        /// Shows the password prompt modally and reads its password property only when the dialog
        /// returns OK; otherwise the result is "". The using block disposes the dialog.
        /// </summary>
        private string getMetaPassword()
        {
            string metadataPassword = "";
            using (passwordPrompt passwordResult = new passwordPrompt())
            {
                if (passwordResult.ShowDialog() == DialogResult.OK)
                {
                    metadataPassword = passwordResult.password;
                }
            }
            return metadataPassword;
        }

        /// <summary>
        /// One column, action_name, holding the three action labels, every job name and every
        /// version label. Load uses it only to measure the widest text the combo boxes may need to
        /// show.
        /// </summary>
        private DataTable getAllDropDowns()
        {
            string selectComboBox =
                "SELECT 'Version All Jobs' AS action_name\r\n" +
                "                             UNION ALL\r\n" +
                "                             SELECT 'Version Job'\r\n" +
                "                             UNION ALL\r\n" +
                "                             SELECT 'New Job From Version'\r\n" +
                "                             UNION ALL\r\n" +
                "                             SELECT wjc_name\r\n" +
                "                             FROM ws_wrk_job_ctrl AS j\r\n" +
                "                             UNION ALL\r\n" +
                "                             SELECT CONVERT(VARCHAR(20),ov_creation_date,120) + ' - ' + ov_obj_name + ' - ' + ov_version_description\r\n" +
                "                             FROM wfs_wrk_job_ctrl_v AS j\r\n" +
                "                             JOIN ws_obj_versions\r\n" +
                "                             ON wjc_job_key = ov_obj_key\r\n" +
                "                             AND wjc_version_no = ov_version_no\r\n" +
                "                             WHERE ov_obj_type_key = 50\r\n                ";

            return this.runSelect(selectComboBox, this.metaOdbc, "getAllDropDowns");
        }

        /// <summary>
        /// Four rows sorted by action_order, with the blank row (order 0) first.
        /// initializeActionsComboBox selects that blank row, so no action starts chosen.
        /// </summary>
        private DataTable getActions()
        {
            string selectActions =
                "SELECT 'Version All Jobs' AS action_name, 1 AS action_order\r\n" +
                "                             UNION ALL\r\n" +
                "                             SELECT 'Version Job', 2\r\n" +
                "                             UNION ALL\r\n" +
                "                             SELECT 'New Job From Version', 3\r\n" +
                "                             UNION ALL\r\n" +
                "                             SELECT '', 0\r\n" +
                "                             ORDER BY 2\r\n                ";

            return this.runSelect(selectActions, this.metaOdbc, "getActions");
        }

        /// <summary>
        /// Each branch compares a fixed label with actionType, so at most one branch returns rows.
        /// The blank row (job_order 1) is always present and sorts first. Example: "Version Job"
        /// gives the blank row then every job with version number 0. "New Job From Version" gives
        /// the blank row then each job snapshot, newest first by version_ts. Any other action gives
        /// only the blank row.
        /// </summary>
        private DataTable getJobs(string actionType)
        {
            string selectJobs =
                "SELECT 0 AS wjc_version_no, wjc_name, wjc_name AS job_name, '' AS version_ts, 2 AS job_order\r\n" +
                "                             FROM ws_wrk_job_ctrl AS j\r\n" +
                "                             WHERE 'Version Job' = '" + this.quoteSql(actionType) + "'\r\n" +
                "                             UNION ALL\r\n" +
                "                             SELECT wjc_version_no, wjc_name, CONVERT(VARCHAR(20),ov_creation_date,120) + ' - ' + ov_obj_name + ' - ' + ov_version_description, CONVERT(VARCHAR(20),ov_creation_date,120), 3\r\n" +
                "                             FROM wfs_wrk_job_ctrl_v AS j\r\n" +
                "                             JOIN ws_obj_versions\r\n" +
                "                             ON wjc_job_key = ov_obj_key\r\n" +
                "                             AND wjc_version_no = ov_version_no\r\n" +
                "                             WHERE ov_obj_type_key = 50\r\n" +
                "                             AND 'New Job From Version' = '" + this.quoteSql(actionType) + "'\r\n" +
                "                             UNION ALL\r\n" +
                "                             SELECT 0, '', '', '', 1\r\n" +
                "                             ORDER BY 5, 4 DESC, 2\r\n                ";

            return this.runSelect(selectJobs, this.metaOdbc, "getJobs");
        }

        /// <summary>
        /// Server time as text in style 120, 'yyyy-mm-dd hh:mi:ss'. okButton_Click fetches it once,
        /// so every version made by one click shares it.
        /// </summary>
        private string getDatetime()
        {
            string retroDateTime = "";
            string selectDateTime =
                "SELECT CONVERT(VARCHAR(30),GETDATE(),120) AS retro_datetime\r\n                ";

            DataTable resultDatetime = this.runSelect(selectDateTime, this.metaOdbc, "getDatetime");
            if (resultDatetime.Rows.Count > 0)
            {
                retroDateTime = resultDatetime.Rows[0]["retro_datetime"].ToString();
            }

            return retroDateTime;
        }

        /// <summary>
        /// Returns the job key as text, or "" when no job has that name or the query failed. A job
        /// whose key is NULL yields "0", which still counts as an existing name in
        /// newJobName_TextChanged.
        /// </summary>
        private string getJobKey(string jobName)
        {
            string resultJobKey = "";
            string textRow = "";

            textRow = "SELECT COALESCE(CAST(wjc_job_key AS VARCHAR(20)),'0') AS job_key\r\n" +
                "                             FROM ws_wrk_job_ctrl\r\n" +
                "                             WHERE wjc_name = '" + this.quoteSql(jobName) + "'\r\n                ";

            DataTable rsTable = this.runSelect(textRow, this.metaOdbc, "getJobKey");
            if (rsTable.Rows.Count > 0)
            {
                resultJobKey = rsTable.Rows[0]["job_key"].ToString();
            }

            return resultJobKey;
        }

        /// <summary>
        /// One more than the highest ov_version_no across the whole ws_obj_versions table, so "1"
        /// when the table is empty. versionJob calls it once per job, so each job in Version All
        /// Jobs gets its own number.
        /// </summary>
        private string getVersionNo()
        {
            string resultVersionNo = "";
            string textRow = "";

            textRow = "SELECT COALESCE(MAX(ov_version_no),0)+1 AS version_no\r\n" +
                "                             FROM ws_obj_versions\r\n                ";

            DataTable rsTable = this.runSelect(textRow, this.metaOdbc, "getVersionNo");
            if (rsTable.Rows.Count > 0)
            {
                resultVersionNo = rsTable.Rows[0]["version_no"].ToString();
            }

            return resultVersionNo;
        }

        /// <summary>
        /// Inserts one ws_obj_versions row for each ws_wrk_job_ctrl row with that name. When none
        /// match, nothing is inserted but runDmlSql still returns true. Type key 50 is the same key
        /// getJobs and getAllDropDowns filter on. The description comes from the versionDescription
        /// field.
        /// </summary>
        private bool versionObject(string versionNo, string jobName, string versionDatetime)
        {
            string textRow = "";

            textRow = "INSERT INTO ws_obj_versions (ov_version_no, ov_obj_key, ov_obj_name, ov_obj_type_key, ov_version_description, ov_version_detail, ov_creation_date, ov_retain_till_date, ov_target_key)\r\n" +
                "                             SELECT " + versionNo + " \r\n" +
                "                             , wjc_job_key \r\n" +
                "                             , wjc_name \r\n" +
                "                             , 50\r\n" +
                "                             , '" + this.quoteSql(versionDescription) + "'\r\n" +
                "                             , 'Job Version: " + this.quoteSql(versionDescription) + "'\r\n" +
                "                             , CONVERT(DATETIME,'" + versionDatetime + "', 120)\r\n" +
                "                             , CONVERT(DATETIME,'2099-12-31',126)\r\n" +
                "                             , NULL\r\n" +
                "                             FROM ws_wrk_job_ctrl\r\n" +
                "                             WHERE wjc_name = '" + this.quoteSql(jobName) + "'\r\n                ";

            return this.runDmlSql(textRow, this.metaOdbc, "versionObject");
        }

        private bool versionJobRows(string versionNo, string jobName)
        {
            string textRow = "";

            // This INSERT has no column list. It depends on wfs_wrk_job_ctrl_v being the version
            // number followed by every ws_wrk_job_ctrl column in the same order, so a column added
            // to one table and not the other makes it fail.
            textRow = "INSERT INTO wfs_wrk_job_ctrl_v\r\n" +
                "                             SELECT " + versionNo + "\r\n" +
                "                             , ws_wrk_job_ctrl.*\r\n" +
                "                             FROM ws_wrk_job_ctrl\r\n" +
                "                             WHERE wjc_name = '" + this.quoteSql(jobName) + "'\r\n                ";
            return this.runDmlSql(textRow, this.metaOdbc, "versionJobRows");
        }

        /// <summary>
        /// Snapshots the job's task rows, found through the job key. Like versionJobRows, it relies
        /// on the column order of the _v table matching the live table.
        /// </summary>
        private bool versionTaskRows(string versionNo, string jobName)
        {
            string textRow = "";

            textRow = "INSERT INTO wfs_wrk_task_ctrl_v\r\n" +
                "                             SELECT " + versionNo + "\r\n" +
                "                             , ws_wrk_task_ctrl.*\r\n" +
                "                             FROM ws_wrk_task_ctrl\r\n" +
                "                             JOIN ws_wrk_job_ctrl\r\n" +
                "                             ON wjc_job_key = wtc_job_key\r\n" +
                "                             WHERE wjc_name = '" + this.quoteSql(jobName) + "'\r\n                ";
            return this.runDmlSql(textRow, this.metaOdbc, "versionTaskRows");
        }

        /// <summary>
        /// Snapshots the task-to-task dependency rows, found through wdp_job_key. It relies on the
        /// same column-order match.
        /// </summary>
        private bool versionDepRows(string versionNo, string jobName)
        {
            string textRow = "";

            textRow = "INSERT INTO wfs_wrk_dependency_v\r\n" +
                "                             SELECT " + versionNo + "\r\n" +
                "                             , ws_wrk_dependency.*\r\n" +
                "                             FROM ws_wrk_dependency\r\n" +
                "                             JOIN ws_wrk_job_ctrl\r\n" +
                "                             ON wjc_job_key = wdp_job_key\r\n" +
                "                             WHERE wjc_name = '" + this.quoteSql(jobName) + "'\r\n                ";
            return this.runDmlSql(textRow, this.metaOdbc, "versionDepRows");
        }
        
        /// <summary>
        /// Only rows where this job is the child are snapshotted; rows naming it as the parent are
        /// not copied here.
        /// </summary>
        private bool versionJobDepRows(string versionNo, string jobName)
        {
            string textRow = "";

            textRow = "INSERT INTO wfs_wrk_job_dependency_v\r\n" +
                "                             SELECT " + versionNo + "\r\n" +
                "                             , ws_wrk_job_dependency.*\r\n" +
                "                             FROM ws_wrk_job_dependency\r\n" +
                "                             JOIN ws_wrk_job_ctrl\r\n" +
                "                             ON wjc_name = wjd_child_job_name\r\n" +
                "                             WHERE wjc_name = '" + this.quoteSql(jobName) + "'\r\n                ";
            return this.runDmlSql(textRow, this.metaOdbc, "versionJobDepRows");
        }

        /// <summary>
        /// Returns the new key as text, or "" if nothing could be read back. The insert supplies
        /// only ws_date, so ws_sequence gets its value from the table's own definition.
        /// </summary>
        private string getNewJobKey()
        {
            string seqDate = "";
            string textRow = "SELECT CONVERT(VARCHAR(20),GETDATE(),120) AS seq_date";
            DataTable rsTable = this.runSelect(textRow, this.metaOdbc, "getNewJobKey");
            if (rsTable.Rows.Count > 0)
            {
                seqDate = rsTable.Rows[0]["seq_date"].ToString();
            }

            // The key is claimed by inserting a row stamped with the current server time and then
            // reading back the sequence value stored for that same stamp. Style 120 gives
            // 'yyyy-mm-dd hh:mi:ss', so the stamp only resolves to the second. If several rows
            // share one stamp, the highest value, the one inserted last, is used.
            textRow = "INSERT INTO ws_wrk_sequence ( ws_date ) VALUES ( '" + seqDate + "' )";
            // The result is not checked; the read that follows decides what key is returned.
            this.runDmlSql(textRow, this.metaOdbc, "getNewJobKey");

            string jobKey = "";
            textRow = "SELECT MAX(ws_sequence) AS job_key FROM ws_wrk_sequence WHERE ws_date = '" + seqDate + "'";
            DataTable rsJobKey = this.runSelect(textRow, this.metaOdbc, "getNewJobKey");
            if (rsJobKey.Rows.Count > 0)
            {
                jobKey = rsJobKey.Rows[0]["job_key"].ToString();
            }

            return jobKey;
        }

        /// <summary>
        /// Copies the job row of the snapshot with the given version number, replacing the key and
        /// name. wjc_sequence also takes the new key, and wjc_status is set to 'H' rather than
        /// copied. Unlike versionJobRows, the target columns are listed explicitly.
        /// </summary>
        private bool insertJobRow(string versionNo, string newJobName, string newJobKey)
        {
            string textRow = "INSERT INTO ws_wrk_job_ctrl (wjc_job_key, wjc_name, wjc_description, wjc_sequence, wjc_group_key, wjc_project_key, wjc_status, wjc_last_status, wjc_type, wjc_submitted, wjc_first_schedule, wjc_start_hour, wjc_start_minute, wjc_start_day, wjc_user_key, wjc_start_after, wjc_started, wjc_completed, wjc_max_elapsed, wjc_task_elapsed, wjc_avg_elapsed, wjc_avg_count, wjc_publish_okay, wjc_publish_fail, wjc_task_fatal, wjc_task_error, wjc_task_warning, wjc_task_info, wjc_task_okay, wjc_chkp_count, wjc_max_threads, wjc_priority, wjc_publish_flag, wjc_scheduler, wjc_cust_sa_hh, wjc_cust_sa_mm, wjc_cust_sb_hh, wjc_cust_sb_mm, wjc_cust_min, wjc_cust_days, wjc_warn_act_ind, wjc_publish_warn, wjc_run_userid, wjc_run_pwd, wjc_doc_1, wjc_doc_2, wjc_doc_3, wjc_doc_4, wjc_doc_5, wjc_doc_6, wjc_doc_7, wjc_doc_8, wjc_doc_9, wjc_doc_10, wjc_doc_11, wjc_doc_12, wjc_doc_13, wjc_doc_14, wjc_doc_15, wjc_doc_16, wjc_attribute1, wjc_attribute2, wjc_attribute3, wjc_attribute4, wjc_attribute5, wjc_attribute6, wjc_attribute7, wjc_attribute8, wjc_idle_thread_wait)\r\n" +
                "                             SELECT " + newJobKey + "\r\n" +
                "                            , '" + this.quoteSql(newJobName) + "'\r\n" +
                "                            , wjc_description\r\n" +
                "                            , " + newJobKey + "\r\n" +
                "                            , wjc_group_key\r\n" +
                "                            , wjc_project_key\r\n" +
                "                            , 'H'\r\n" +
                "                            , wjc_last_status\r\n" +
                "                            , wjc_type\r\n" +
                "                            , wjc_submitted\r\n" +
                "                            , wjc_first_schedule\r\n" +
                "                            , wjc_start_hour\r\n" +
                "                            , wjc_start_minute\r\n" +
                "                            , wjc_start_day\r\n" +
                "                            , wjc_user_key\r\n" +
                "                            , wjc_start_after\r\n" +
                "                            , wjc_started\r\n" +
                "                            , wjc_completed\r\n" +
                "                            , wjc_max_elapsed\r\n" +
                "                            , wjc_task_elapsed\r\n" +
                "                            , wjc_avg_elapsed\r\n" +
                "                            , wjc_avg_count\r\n" +
                "                            , wjc_publish_okay\r\n" +
                "                            , wjc_publish_fail\r\n" +
                "                            , wjc_task_fatal\r\n" +
                "                            , wjc_task_error\r\n" +
                "                            , wjc_task_warning\r\n" +
                "                            , wjc_task_info\r\n" +
                "                            , wjc_task_okay\r\n" +
                "                            , wjc_chkp_count\r\n" +
                "                            , wjc_max_threads\r\n" +
                "                            , wjc_priority\r\n" +
                "                            , wjc_publish_flag\r\n" +
                "                            , wjc_scheduler\r\n" +
                "                            , wjc_cust_sa_hh\r\n" +
                "                            , wjc_cust_sa_mm\r\n" +
                "                            , wjc_cust_sb_hh\r\n" +
                "                            , wjc_cust_sb_mm\r\n" +
                "                            , wjc_cust_min\r\n" +
                "                            , wjc_cust_days\r\n" +
                "                            , wjc_warn_act_ind\r\n" +
                "                            , wjc_publish_warn\r\n" +
                "                            , wjc_run_userid\r\n" +
                "                            , wjc_run_pwd\r\n" +
                "                            , wjc_doc_1\r\n" +
                "                            , wjc_doc_2\r\n" +
                "                            , wjc_doc_3\r\n" +
                "                            , wjc_doc_4\r\n" +
                "                            , wjc_doc_5\r\n" +
                "                            , wjc_doc_6\r\n" +
                "                            , wjc_doc_7\r\n" +
                "                            , wjc_doc_8\r\n" +
                "                            , wjc_doc_9\r\n" +
                "                            , wjc_doc_10\r\n" +
                "                            , wjc_doc_11\r\n" +
                "                            , wjc_doc_12\r\n" +
                "                            , wjc_doc_13\r\n" +
                "                            , wjc_doc_14\r\n" +
                "                            , wjc_doc_15\r\n" +
                "                            , wjc_doc_16\r\n" +
                "                            , wjc_attribute1\r\n" +
                "                            , wjc_attribute2\r\n" +
                "                            , wjc_attribute3\r\n" +
                "                            , wjc_attribute4\r\n" +
                "                            , wjc_attribute5\r\n" +
                "                            , wjc_attribute6\r\n" +
                "                            , wjc_attribute7\r\n" +
                "                            , wjc_attribute8\r\n" +
                "                            , wjc_idle_thread_wait\r\n" +
                "                             FROM wfs_wrk_job_ctrl_v\r\n" +
                "                             WHERE wjc_version_no = '" + this.quoteSql(versionNo) + "'\r\n                ";
            return this.runDmlSql(textRow, this.metaOdbc, "insertJobRow");
        }

        /// <summary>
        /// Copies the snapshot's tasks under the new job key, which is also written to
        /// wtc_sequence. wtc_task_key is not in the column list, so the new rows get fresh task
        /// keys that insertDepRows then has to look up.
        /// </summary>
        private bool insertTaskRows(string versionNo, string newJobName, string newJobKey)
        {
            string textRow = "INSERT INTO ws_wrk_task_ctrl (wtc_job_key, wtc_obj_key, wtc_name, wtc_type, wtc_sequence, wtc_obj_type, wtc_action_type, wtc_order, wtc_order_a, wtc_order_b, wtc_order_c, wtc_run_status, wtc_audit_status, wtc_started, wtc_completed, wtc_avg_elapsed, wtc_avg_count, wtc_task_fatal, wtc_task_error, wtc_task_warning, wtc_task_info, wtc_task_okay, wtc_chkp_number, wtc_abort_level, wtc_action_ind)\r\n" +
                "                             SELECT " + newJobKey + "\r\n" +
                "                             , wtc_obj_key\r\n" +
                "                             , wtc_name\r\n" +
                "                             , wtc_type\r\n" +
                "                             , " + newJobKey + "\r\n" +
                "                             , wtc_obj_type\r\n" +
                "                             , wtc_action_type\r\n" +
                "                             , wtc_order\r\n" +
                "                             , wtc_order_a\r\n" +
                "                             , wtc_order_b\r\n" +
                "                             , wtc_order_c\r\n" +
                "                             , wtc_run_status\r\n" +
                "                             , wtc_audit_status\r\n" +
                "                             , wtc_started\r\n" +
                "                             , wtc_completed\r\n" +
                "                             , wtc_avg_elapsed\r\n" +
                "                             , wtc_avg_count\r\n" +
                "                             , wtc_task_fatal\r\n" +
                "                             , wtc_task_error\r\n" +
                "                             , wtc_task_warning\r\n" +
                "                             , wtc_task_info\r\n" +
                "                             , wtc_task_okay\r\n" +
                "                             , wtc_chkp_number\r\n" +
                "                             , wtc_abort_level\r\n" +
                "                             , wtc_action_ind\r\n" +
                "                             FROM wfs_wrk_task_ctrl_v\r\n" +
                "                             WHERE wtc_version_no = '" + this.quoteSql(versionNo) + "'\r\n                ";
            return this.runDmlSql(textRow, this.metaOdbc, "insertTaskRows");
        }

        /// <summary>
        /// Maps old task keys to the new ones by task name and order. Example: the version holds
        /// dependency 101→102, where 101 is "load_a" order 10 and 102 is "load_b" order 20. The new
        /// job key is 900, under which "load_a"/10 is 5001 and "load_b"/20 is 5002. The row
        /// inserted is (900, 5001, 5002). Tasks sharing a name and order give one row per matching
        /// pair.
        /// </summary>
        private bool insertDepRows(string versionNo, string newJobName, string newJobKey)
        {
            string textRow = "INSERT INTO ws_wrk_dependency (wdp_job_key, wdp_parent_task_key, wdp_child_task_key)\r\n" +
                "                             SELECT " + newJobKey + "\r\n" +
                "                             , p2.wtc_task_key\r\n" +
                "                             , c2.wtc_task_key\r\n" +
                "                             FROM wfs_wrk_dependency_v AS d\r\n" +
                "                             JOIN wfs_wrk_task_ctrl_v AS p1\r\n" +
                "                             ON d.wdp_parent_task_key = p1.wtc_task_key\r\n" +
                "                             AND d.wdp_version_no = p1.wtc_version_no\r\n" +
                "                             JOIN wfs_wrk_task_ctrl_v AS c1\r\n" +
                "                             ON d.wdp_child_task_key = c1.wtc_task_key \r\n" +
                "                             AND d.wdp_version_no = c1.wtc_version_no\r\n" +
                "                             JOIN ws_wrk_task_ctrl AS p2\r\n" +
                "                             ON p2.wtc_job_key = " + newJobKey + "\r\n" +
                "                             AND p1.wtc_name = p2.wtc_name\r\n" +
                "                             AND p1.wtc_order = p2.wtc_order\r\n" +
                "                             JOIN ws_wrk_task_ctrl AS c2\r\n" +
                "                             ON c2.wtc_job_key = " + newJobKey + "\r\n" +
                "                             AND c1.wtc_name = c2.wtc_name\r\n" +
                "                             AND c1.wtc_order = c2.wtc_order\r\n" +
                "                             WHERE wdp_version_no = '" + this.quoteSql(versionNo) + "'\r\n                ";
            return this.runDmlSql(textRow, this.metaOdbc, "insertDepRows");
        }

        private bool insertJobDepRows(string versionNo, string newJobName, string newJobKey)
        {
            // The parent job names are copied as stored in the version; the new job takes the
            // stored child's place.
            string textRow = "INSERT INTO ws_wrk_job_dependency (wjd_parent_job_name, wjd_child_job_name, wjd_first_check_lag, wjd_wait_interval, wjd_require_parent)\r\n" +
                "                             SELECT wjd_parent_job_name\r\n" +
                "                             , '" + this.quoteSql(newJobName) + "'\r\n" +
                "                             , wjd_first_check_lag\r\n" +
                "                             , wjd_wait_interval\r\n" +
                "                             , wjd_require_parent\r\n" +
                "                             FROM wfs_wrk_job_dependency_v\r\n" +
                "                             WHERE wjd_version_no = '" + this.quoteSql(versionNo) + "'\r\n                ";
            return this.runDmlSql(textRow, this.metaOdbc, "insertJobDepRows");
        }

        #endregion Metadata Queries

        #region Form Control Methods

        /// <summary>
        /// If the list is empty, it reports, posts an exit and returns before binding. Otherwise it
        /// binds the list and selects the row whose display text is exactly "". If there is no such
        /// row, FindStringExact returns -1 and the selection is cleared.
        /// </summary>
        private void initializeActionsComboBox()
        {
            if (this.actionList.Rows.Count == 0)
            {
                MessageBox.Show("Unable to load actions list.  Exiting.");
                Application.Exit();
                return;
            }

            actionsComboBox.DataSource = actionList;
            actionsComboBox.DisplayMember = "action_name";
            actionsComboBox.ValueMember = "action_name";
            actionsComboBox.SelectedIndex = actionsComboBox.FindStringExact("");
        }

        /// <summary>
        /// Shows the version label or job name in job_name while the value is wjc_name. The blank
        /// row is selected first, so the user must pick a job.
        /// </summary>
        private void initializeJobsComboBox()
        {
            jobNameComboBox.DataSource = jobList;
            jobNameComboBox.DisplayMember = "job_name";
            jobNameComboBox.ValueMember = "wjc_name";
            jobNameComboBox.SelectedIndex = jobNameComboBox.FindStringExact("");
        }

        /// <summary>
        /// Pixel width of the widest item text in the combo's font, plus the width of a vertical
        /// scroll bar so the longest entry is not clipped when the list scrolls.
        /// </summary>
        private int dropDownWidth(ComboBox myCombo)
        {
            Int32 maxWidth = 0, itemWidth = 0;
            foreach (var obj in myCombo.Items)
            {
                itemWidth = TextRenderer.MeasureText(myCombo.GetItemText(obj), myCombo.Font).Width;
                if (itemWidth > maxWidth)
                {
                    maxWidth = itemWidth;
                }
            }
            return maxWidth + SystemInformation.VerticalScrollBarWidth;
        }

        #endregion Form Control Methods

        #region Form Event Methods

        private void JobVersioningMainForm_Load(object sender, EventArgs e)
        {
            // The combined list is used here only for sizing, so the boxes fit the longest job or
            // version label as well as the action names.
            this.actionList = this.getAllDropDowns();
            this.initializeActionsComboBox();

            // Auto-size the combo box and the main form
            int maxWidth = dropDownWidth(actionsComboBox) + 20;

            // Maximum width set by combobox is 600
            if (maxWidth > 600)
            {
                maxWidth = 600;
            }
            // The boxes only grow, never below the designer width of 345. Each offset reproduces
            // the designer layout at 345: text box 322, picture x 490, Exit button x 315. Example:
            // if dropDownWidth returns 397, maxWidth is 417, giving a 394 text box, picture at x
            // 562, Exit at x 387 and form width 622.
            if (maxWidth > actionsComboBox.Width)
            {
                actionsComboBox.Width = maxWidth;
                jobNameComboBox.Width = maxWidth;
                newJobName.Size = new System.Drawing.Size(maxWidth - 23, newJobName.Height);
                tableNameStatus.Location = new System.Drawing.Point(maxWidth + 145, tableNameStatus.Location.Y);
                cancelButton.Location = new System.Drawing.Point(maxWidth - 30, cancelButton.Location.Y);

                this.Size = new System.Drawing.Size(maxWidth + 205, this.Height);
            }

            // The sizing list is swapped for the real action list and rebound. jobList is filled
            // here, but the job combo is only bound once an action is chosen.
            this.actionList = this.getActions();
            this.jobList = this.getJobs("Version Job");
            this.initializeActionsComboBox();
        }

        /// <summary>
        /// OK is disabled on every change and re-enabled only by the branch for the chosen action.
        /// Choosing the blank action leaves it disabled.
        /// </summary>
        private void actionsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (actionsComboBox.SelectedItem != null)
            {
                okButton.Enabled = false;
                DataRow selectedRow = ((DataRowView)actionsComboBox.SelectedItem).Row;
                this.actionType = selectedRow["action_name"].ToString().Trim();

                if (actionType == "Version Job" || actionType == "New Job From Version")
                {
                    jobNameComboBox.Enabled = true;
                    // Reloading rebinds the job combo with its blank row selected, so a job picked
                    // under the previous action is not carried over.
                    this.jobList = this.getJobs(actionType);
                    this.initializeJobsComboBox();

                    if (actionType == "Version Job")
                    {
                        label3.Text = "Version Description";
                    }
                    else if (actionType == "New Job From Version")
                    {
                        label3.Text = "New Job Name";
                    }
                }
                else if (actionType == "Version All Jobs")
                {
                    this.jobNameComboBox.Enabled = false;
                    this.okButton.Enabled = true;
                    label3.Text = "Version Description";
                }
            }
        }

        /// <summary>
        /// The blank row leaves the fields unchanged. For Version Job, OK is enabled at once. For
        /// New Job From Version, the version number is stored and the text box is prefilled, for
        /// example "daily_load" becomes "daily_load_new". Setting that text raises
        /// newJobName_TextChanged, which checks the name and decides whether to enable OK.
        /// </summary>
        private void jobNameComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (jobNameComboBox.SelectedItem != null)
            {
                DataRow selectedRow = ((DataRowView)jobNameComboBox.SelectedItem).Row;
                this.jobDisplayName = selectedRow["job_name"].ToString().Trim();
                this.jobName = selectedRow["wjc_name"].ToString().Trim();

                if (!String.IsNullOrWhiteSpace(this.jobName))
                {
                    // Clearing the box raises newJobName_TextChanged, which disables OK and copies
                    // "" into versionDescription; the branch below then sets OK for the chosen
                    // action.
                    newJobName.Text = "";

                    if (actionType == "Version Job")
                    {
                        okButton.Enabled = true;
                    }
                    else if (actionType == "New Job From Version")
                    {
                        okButton.Enabled = false;
                        selectedVersionNo = selectedRow["wjc_version_no"].ToString().Trim();
                        newJobName.Text = this.jobName + "_new";
                    }
                }
            }
        }

        /// <summary>
        /// Loads the embedded image "&lt;assembly name&gt;.&lt;pictureFile&gt;" and sizes the
        /// picture box to it. "error.jpg" also shows a tooltip that stays up; any other file
        /// removes all tooltips.
        /// </summary>
        private void setTableNameStatusPicture(string pictureFile)
        {
            Stream myStream = myAssembly.GetManifestResourceStream(this.thisAssemblyName + "." + pictureFile);
            Bitmap myPicture = new Bitmap(myStream);
            // The image shown before is released once it is replaced.
            Image oldPicture = tableNameStatus.Image;
            tableNameStatus.Image = myPicture;
            if (oldPicture != null)
            {
                oldPicture.Dispose();
            }
            tableNameStatus.Height = myPicture.Height;
            tableNameStatus.Width = myPicture.Width;
            if (pictureFile == "error.jpg")
            {
                tt.ShowAlways = true;
                tt.Show("The new job name cannot already exist in the repository", this.tableNameStatus);
            }
            else
            {
                tt.RemoveAll();
                tt.ShowAlways = false;
            }
        }

        /// <summary>
        /// Runs on every keystroke. In new-job mode, each non-blank change makes one getJobKey
        /// query, and OK is enabled only when no job has that name. In every other mode, any
        /// non-blank text enables OK.
        /// </summary>
        private void newJobName_TextChanged(object sender, EventArgs e)
        {
            okButton.Enabled = false;

            // Only do this for new job
            if (actionType == "New Job From Version")
            {
                if (!String.IsNullOrWhiteSpace(newJobName.Text))
                {
                    string tableStatus = "error.jpg";
                    string jobKey = this.getJobKey(newJobName.Text);
                    if (String.IsNullOrEmpty(jobKey))
                    {
                        tableStatus = "success.jpg";
                        okButton.Enabled = true;
                    }

                    this.setTableNameStatusPicture(tableStatus);
                }
            }
            else
            {
                // Going for the version description
                if (!String.IsNullOrWhiteSpace(newJobName.Text))
                {
                    okButton.Enabled = true;
                }
            }
            // Copied in every mode, so versionDescription always equals the box text when
            // okButton_Click runs.
            this.versionDescription = newJobName.Text;
        }

        /// <summary>
        /// Returns true only when all five inserts succeed. The timestamp is passed in rather than
        /// read here, so jobs versioned by one click share it.
        /// </summary>
        private bool versionJob(string versionDatetime, string jobName)
        {
            // Create a new version
            string versionNo = this.getVersionNo();

            // All five snapshots share one versionNo, and that number ties the rows together when
            // a job is recreated. Each statement commits on its own; there is no enclosing
            // transaction. A failed statement stops the ones after it.
            return this.versionObject(versionNo, jobName, versionDatetime)
                && this.versionJobRows(versionNo, jobName)
                && this.versionTaskRows(versionNo, jobName)
                && this.versionDepRows(versionNo, jobName)
                && this.versionJobDepRows(versionNo, jobName);
        }

        /// <summary>
        /// Versions each row of the Version Job list in turn and stops at the first failure,
        /// leaving earlier jobs versioned. The list includes the blank row, so one pass runs with
        /// an empty name, and its inserts select only jobs whose wjc_name is empty.
        /// </summary>
        private bool versionAllJobs(string versionDatetime)
        {
            string jobName;
            DataTable allJobs = this.getJobs("Version Job");

            // Loop through the job list and version the jobs
            foreach (DataRow jobRow in allJobs.Rows)
            {
                jobName = jobRow["wjc_name"].ToString().Trim();
                if (!this.versionJob(versionDatetime, jobName))
                {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// versionNo names one job snapshot, since each versionJob call takes its own number. The
        /// one key from getNewJobKey is used in every insert that follows.
        /// </summary>
        private bool newJobFromVersion(string versionNo, string newJobName)
        {
            // Retrieve the version with the rows from each table of job structure
            // Insert the new job into the ws_wrk_job_ctrl table
            string newJobKey = this.getNewJobKey();
            // The order is fixed. The job row gets the new key first, tasks are copied under that
            // key, then dependencies look those new tasks up by name and order. Job dependencies
            // come last. A failed statement stops the ones after it.
            return this.insertJobRow(versionNo, newJobName, newJobKey)
                && this.insertTaskRows(versionNo, newJobName, newJobKey)
                && this.insertDepRows(versionNo, newJobName, newJobKey)
                && this.insertJobDepRows(versionNo, newJobName, newJobKey);
        }

        /// <summary>
        /// Writes one log line per recorded target, created table and refreshed table. It then
        /// shows a box listing only the non-zero counters, so the box is empty when all three are
        /// zero.
        /// </summary>
        private void reportResults()
        {
            string messageText = "";

            // Report on what the result was after the job completed
            for (int i = 0; i < this.createdTargetsCtr; i++)
            {
                messageText = "New target " + this.createdTargets[i, 0] + " added for schema " + this.createdTargets[i, 1] + ".";
                this.log.LogWrite(this.logFileName, messageText, false);
            }
            for (int i = 0; i < this.createdTablesCtr; i++)
            {
                messageText = "New table " + this.createdTables[i, 0] + "." + this.createdTables[i, 1] + " added.";
                this.log.LogWrite(this.logFileName, messageText, false);
            }
            for (int i = 0; i < this.refreshedTablesCtr; i++)
            {
                messageText = "Existing table " + this.refreshedTables[i, 0] + "." + this.refreshedTables[i, 1] + " refreshed.";
                this.log.LogWrite(this.logFileName, messageText, false);
            }

            // Report on the counters
            messageText = "";
            if (this.createdTargetsCtr > 0) { messageText += "Targets Added: " + this.createdTargetsCtr.ToString() + "\n"; }
            if (this.createdTablesCtr > 0) { messageText += "Tables Added: " + this.createdTablesCtr.ToString() + "\n"; }
            if (this.refreshedTablesCtr > 0) { messageText += "Tables Refreshed: " + this.refreshedTablesCtr.ToString() + "\n"; }

            MessageBox.Show(messageText);
        }        

        private void okButton_Click(object sender, EventArgs e)
        {
            // Fetched once before dispatch, so every version made by this click carries the same
            // creation time.
            string versionDatetime = this.getDatetime();
            string messageText = "";
            bool completed = true;

            if (this.actionType == "Version All Jobs")
            {
                completed = this.versionAllJobs(versionDatetime);
                messageText = "All Jobs have been versioned.";
            }
            else if (this.actionType == "Version Job")
            {
                completed = this.versionJob(versionDatetime, this.jobName);
                messageText = "The job \"" + jobName + "\" has been versioned.";
            }
            else if (this.actionType == "New Job From Version")
            {
                // Read from the box at click time. newJobName_TextChanged has already checked this
                // exact text, because any edit disables OK until it passes.
                this.newJob = this.newJobName.Text;
                completed = this.newJobFromVersion(this.selectedVersionNo, this.newJob);
                messageText = "The job \"" + this.jobDisplayName + "\" has been recreated as \"" + this.newJob + "\".";
            }
            // A failed statement has already shown its error and posted the exit.
            if (!completed)
            {
                return;
            }
            // Success is both shown and appended to the log file named in the constructor.
            MessageBox.Show(messageText);
            this.log.LogWrite(this.logFileName, messageText, false);
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            // Exit the program
            Application.Exit();
        }
        #endregion Form Event Methods

        #region Windows Form Designer generated code

        /// <summary>
        /// Disposes the designer's component container, if one exists, before the base Form
        /// releases its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and positions every control and wires all of the form's event handlers,
        /// including Load. The widths and positions set here are the base that the Load handler's
        /// offsets reproduce when it widens the form.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobVersioning));
            this.actionsComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.jobNameComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.newJobName = new System.Windows.Forms.TextBox();
            this.tableNameStatus = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.tableNameStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // actionsComboBox
            // 
            this.actionsComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.actionsComboBox.FormattingEnabled = true;
            this.actionsComboBox.Location = new System.Drawing.Point(162, 39);
            this.actionsComboBox.Name = "actionsComboBox";
            this.actionsComboBox.Size = new System.Drawing.Size(345, 23);
            this.actionsComboBox.TabIndex = 0;
            this.actionsComboBox.SelectedIndexChanged += new System.EventHandler(this.actionsComboBox_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.label1.Location = new System.Drawing.Point(12, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(124, 15);
            this.label1.TabIndex = 1;
            this.label1.Text = "Job Versioning Action";
            // 
            // jobNameComboBox
            // 
            this.jobNameComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.jobNameComboBox.FormattingEnabled = true;
            this.jobNameComboBox.Location = new System.Drawing.Point(162, 84);
            this.jobNameComboBox.Name = "jobNameComboBox";
            this.jobNameComboBox.Size = new System.Drawing.Size(345, 23);
            this.jobNameComboBox.TabIndex = 4;
            this.jobNameComboBox.SelectedIndexChanged += new System.EventHandler(this.jobNameComboBox_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.label2.Location = new System.Drawing.Point(12, 85);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 15);
            this.label2.TabIndex = 5;
            this.label2.Text = "Job Name";
            // 
            // okButton
            // 
            this.okButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.okButton.Location = new System.Drawing.Point(160, 180);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 30);
            this.okButton.TabIndex = 10;
            this.okButton.Text = "OK";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cancelButton.Location = new System.Drawing.Point(315, 180);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 30);
            this.cancelButton.TabIndex = 15;
            this.cancelButton.Text = "Exit";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.label3.Location = new System.Drawing.Point(12, 130);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(113, 15);
            this.label3.TabIndex = 16;
            this.label3.Text = "Version Description";
            // 
            // newJobName
            // 
            this.newJobName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.newJobName.Location = new System.Drawing.Point(162, 129);
            this.newJobName.Name = "newJobName";
            this.newJobName.Size = new System.Drawing.Size(322, 21);
            this.newJobName.TabIndex = 18;
            this.newJobName.TextChanged += new System.EventHandler(this.newJobName_TextChanged);
            // 
            // tableNameStatus
            // 
            this.tableNameStatus.Location = new System.Drawing.Point(490, 129);
            this.tableNameStatus.Name = "tableNameStatus";
            this.tableNameStatus.Size = new System.Drawing.Size(17, 21);
            this.tableNameStatus.TabIndex = 19;
            this.tableNameStatus.TabStop = false;
            // 
            // JobVersioning
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(534, 234);
            this.Controls.Add(this.tableNameStatus);
            this.Controls.Add(this.newJobName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.jobNameComboBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.actionsComboBox);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "JobVersioning";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Versioning Extension for Jobs";
            this.Load += new System.EventHandler(this.JobVersioningMainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.tableNameStatus)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion Windows Form Designer generated code

    }
}
