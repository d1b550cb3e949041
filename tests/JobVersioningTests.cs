/*
 * Runs end-to-end tests that build the JobVersioning form with sequence "7", drive its controls by
 * name and check the outcome through ODBC queries and the log file. The constructor reloads the
 * repository and deletes the log folder before each test. Timers ticking inside modal message
 * loops answer or close the dialogs that the constructor or a click opens, because those dialogs
 * would otherwise block the test. Tests run one at a time because they share the database, the log
 * folder and Application.OpenForms.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JobVersioning.Tests
{
    // Drives the real form, as a user would, against the SQL Server stand-in, whose sample
    // repository stubs/start.sh loads anew before each test. ODBCINI points at stubs/odbc.ini.
    public class JobVersioningTests : IDisposable
    {
        /// <summary>
        /// The data source name that both the form and Values use to reach the repository.
        /// </summary>
        const string Dsn = "JobVersioningRepository";
        /// <summary>
        /// Four steps up from a build folder such as tests/bin/Debug/&lt;framework&gt;/ is the
        /// folder that holds stubs.
        /// </summary>
        static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
        /// <summary>
        /// The folder in which the tests expect the form to write
        /// JobVersioning-&lt;sequence&gt;.log.
        /// </summary>
        static readonly string LogFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CalvaNor", "JobVersioning");
        JobVersioning form;

        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test.
        /// </summary>
        public JobVersioningTests()
        {
            using (Process reload = Process.Start("bash", Path.Combine(Root, "stubs", "start.sh")))
            {
                // A nonzero exit fails the test here, so no test runs against a partly loaded
                // sample.
                reload.WaitForExit();
                Assert.Equal(0, reload.ExitCode);
            }
            if (Directory.Exists(LogFolder))
            {
                // Without this, an earlier test's lines would stay in the log and make
                // Assert.Single in AssertLogged see more than one match.
                Directory.Delete(LogFolder, true);
            }
        }

        public void Dispose()
        {
            if (form != null)
            {
                form.Dispose();
            }
        }

        [Fact]
        public void StartOpensWithTheBlankActionAndSizesTheLists()
        {
            // Adds a job with a 64-character name, so one list entry is wider than the lists are
            // expected to grow.
            Values("INSERT INTO ws_wrk_job_ctrl (wjc_job_key, wjc_name) VALUES (9, '" + new string('W', 64) + "')");
            Open();

            ComboBox actions = Find<ComboBox>("actionsComboBox");
            Assert.Equal("Versioning Extension for Jobs", form.Text);
            // Items are compared through GetItemText, so the check holds whatever object type the
            // list stores.
            Assert.Equal(new[] { "", "Version All Jobs", "Version Job", "New Job From Version" }, actions.Items.Cast<object>().Select(actions.GetItemText));
            Assert.Equal(0, actions.SelectedIndex);
            Assert.False(Find<Button>("okButton").Enabled);
            Assert.False(Find<ComboBox>("jobNameComboBox").Enabled);
            // The test constructor deleted this folder, so only the form's constructor can have
            // made it.
            Assert.True(Directory.Exists(LogFolder));
            // The widest label, the long job name, is wider than 600.
            Assert.Equal(600, actions.Width);
            Assert.Equal(600, Find<ComboBox>("jobNameComboBox").Width);
        }

        [Fact]
        public void StartWithAnUnreachableRepositoryShowsTheErrorInsteadOfCrashing()
        {
            // The closer starts before the constructor, because the error message box opens during
            // construction and would block. Disposing it afterwards keeps it from closing later
            // dialogs.
            Timer closer = CloseMessageBoxes();
            form = new JobVersioning("7", "NoSuchDsn", "", "");
            closer.Dispose();

            Assert.True(Directory.Exists(LogFolder));
        }

        [Fact]
        public void PasswordPromptGivesTheRepositoryConnectionItsPassword()
        {
            // Changes the repository setting under which the form asks for the password at start.
            Values("UPDATE ws_meta_admin SET ma_val_2 = '1' WHERE ma_type = 'E'");
            Form prompt = null;
            // The prompt opens modally inside the constructor, so this timer ticks in the prompt's
            // message loop, fills in the password and clicks OK.
            Timer answer = new Timer { Interval = 100 };
            answer.Tick += (sender, e) =>
            {
                prompt = Application.OpenForms.Cast<Form>().FirstOrDefault(open => open.Modal);
                if (prompt != null)
                {
                    // The timer is disposed first so that a later tick cannot click again.
                    answer.Dispose();
                    prompt.Controls.Find("passwordTextBox", true)[0].Text = "secret";
                    ((Button)prompt.Controls.Find("okButton", true)[0]).PerformClick();
                }
            };
            answer.Start();
            form = new JobVersioning("7", Dsn, "", "");

            // This also fails when prompt is null, meaning no modal dialog opened.
            Assert.IsType<passwordPrompt>(prompt);
            // Read before the connection opens, which hides the password.
            OdbcConnection metaOdbc = (OdbcConnection)typeof(JobVersioning).GetField("metaOdbc", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            // Only DSN and PWD are expected, because the user and password arguments were empty.
            Assert.Equal("DSN=" + Dsn + ";PWD=secret", metaOdbc.ConnectionString);
            form.Show();
            // The blank entry plus three actions.
            Assert.Equal(4, Find<ComboBox>("actionsComboBox").Items.Count);
        }

        [Fact]
        public void ExitClosesTheProgram()
        {
            form = new JobVersioning("7", Dsn, "", "");
            // The click must happen inside the message loop of Run, so a one-shot timer fires it
            // 100 ms after Run starts.
            Timer exit = new Timer { Interval = 100 };
            exit.Tick += (sender, e) =>
            {
                exit.Dispose();
                Find<Button>("cancelButton").PerformClick();
            };
            exit.Start();
            // Run returns only once the program has closed.
            Application.Run(form);
            Assert.False(form.Visible);
        }

        [Fact]
        public void VersionJobCopiesTheJobUnderOneNewNumber()
        {
            Open();
            Select("actionsComboBox", "Version Job");
            Select("jobNameComboBox", "Load_Sales");
            Find<TextBox>("newJobName").Text = "before change";
            ClickAndClose("okButton");

            // The trailing comma is the empty last column, which Values turns into an empty
            // string.
            Assert.Equal("1,1,Load_Sales,50,before change,Job Version: before change,2099-12-31 00:00:00,", Values("SELECT ov_version_no, ov_obj_key, ov_obj_name, ov_obj_type_key, ov_version_description, ov_version_detail, CAST(ov_retain_till_date AS VARCHAR), ov_target_key FROM ws_obj_versions"));
            Assert.Equal("1,1,Load_Sales,O", Values("SELECT wjc_version_no, wjc_job_key, wjc_name, wjc_status FROM wfs_wrk_job_ctrl_v"));
            // All three tasks of job 1 are copied under version 1.
            Assert.Equal("1,1,1,load_customer|1,2,1,load_orders|1,3,1,fact_sales", Values("SELECT wtc_version_no, wtc_task_key, wtc_job_key, wtc_name FROM wfs_wrk_task_ctrl_v ORDER BY 2"));
            Assert.Equal("1,1,1,3|1,1,2,3", Values("SELECT * FROM wfs_wrk_dependency_v ORDER BY 3"));
            Assert.Equal("1,Load_Stock,Load_Sales,0,5,Y", Values("SELECT * FROM wfs_wrk_job_dependency_v"));
            // Exactly one matching log line is required.
            AssertLogged("The job \"Load_Sales\" has been versioned.");
        }

        [Fact]
        public void VersionJobThatTheRepositoryRejectsStopsWithoutSuccess()
        {
            Open();
            Select("actionsComboBox", "Version Job");
            Select("jobNameComboBox", "Load_Sales");
            // Longer than ov_version_description holds.
            Find<TextBox>("newJobName").Text = new string('d', 300);
            ClickAndClose("okButton");

            // No job rows remain under any version, so the rejected insert leaves no partial
            // version.
            Assert.Equal("0", Values("SELECT COUNT(*) FROM wfs_wrk_job_ctrl_v"));
            // The log file itself is absent, so nothing at all was logged.
            Assert.False(File.Exists(Path.Combine(LogFolder, "JobVersioning-7.log")));
        }

        [Fact]
        public void VersionAllJobsVersionsEachJobUnderItsOwnNumberAtOneTime()
        {
            Open();
            Select("actionsComboBox", "Version All Jobs");
            // Version All Jobs needs no job choice, so OK is enabled as soon as the action is
            // selected.
            Assert.True(Find<Button>("okButton").Enabled);
            ClickAndClose("okButton");

            // Numbers follow name order, not key order: the job keys 3, 1 and 2 get versions 1, 2
            // and 3 (see the next checks).
            Assert.Equal("1,Daily_Reports|2,Load_Sales|3,Load_Stock", Values("SELECT ov_version_no, ov_obj_name FROM ws_obj_versions ORDER BY 1"));
            Assert.Equal("1", Values("SELECT COUNT(DISTINCT ov_creation_date) FROM ws_obj_versions"));
            Assert.Equal("1,3,Daily_Reports|2,1,Load_Sales|3,2,Load_Stock", Values("SELECT wjc_version_no, wjc_job_key, wjc_name FROM wfs_wrk_job_ctrl_v ORDER BY 1"));
            // The task counts are 1, 3 and 2 per version.
            Assert.Equal("1,1|2,3|3,2", Values("SELECT wtc_version_no, COUNT(*) FROM wfs_wrk_task_ctrl_v GROUP BY wtc_version_no ORDER BY 1"));
            Assert.Equal("2,2|3,1", Values("SELECT wdp_version_no, COUNT(*) FROM wfs_wrk_dependency_v GROUP BY wdp_version_no ORDER BY 1"));
            // The job link is copied only under version 2, the version of its child Load_Sales.
            Assert.Equal("2,Load_Stock,Load_Sales", Values("SELECT wjd_version_no, wjd_parent_job_name, wjd_child_job_name FROM wfs_wrk_job_dependency_v"));
            AssertLogged("All Jobs have been versioned.");
        }

        [Fact]
        public void NewJobFromVersionRecreatesTheJobUnderANewKey()
        {
            Open();
            Select("actionsComboBox", "Version Job");
            Select("jobNameComboBox", "Load_Sales");
            // This first creates the version that is recreated below.
            ClickAndClose("okButton");
            Select("actionsComboBox", "New Job From Version");
            ComboBox versions = Find<ComboBox>("jobNameComboBox");
            // With one version made above, index 1 selects that version.
            versions.SelectedIndex = 1;
            string label = versions.Text;

            // No description was typed, so the label ends in " - ".
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d - Load_Sales - $", label);
            Assert.Equal("New Job Name", Find<Label>("label3").Text);
            // The default new name is the job name plus "_new".
            Assert.Equal("Load_Sales_new", Find<TextBox>("newJobName").Text);
            ClickAndClose("okButton");

            Assert.Equal("4,Load_Sales_new,4,H,Nightly sales load", Values("SELECT wjc_job_key, wjc_name, wjc_sequence, wjc_status, wjc_description FROM ws_wrk_job_ctrl WHERE wjc_job_key > 3"));
            // The copied tasks get the new keys 7 to 9 and keep their order values.
            Assert.Equal("7,4,load_customer,10|8,4,load_orders,10|9,4,fact_sales,20", Values("SELECT wtc_task_key, wtc_sequence, wtc_name, wtc_order FROM ws_wrk_task_ctrl WHERE wtc_job_key = 4 ORDER BY 1"));
            // The copied task dependencies point at the new job's own tasks.
            Assert.Equal("4,7,9|4,8,9", Values("SELECT * FROM ws_wrk_dependency WHERE wdp_job_key = 4 ORDER BY 2"));
            // The job link is copied as well, so Load_Stock now parents both jobs.
            Assert.Equal("Load_Stock,Load_Sales|Load_Stock,Load_Sales_new", Values("SELECT wjd_parent_job_name, wjd_child_job_name FROM ws_wrk_job_dependency ORDER BY 2"));
            // Trim drops the trailing space of the label.
            AssertLogged("The job \"" + label.Trim() + "\" has been recreated as \"Load_Sales_new\".");
        }

        [Fact]
        public void VersionDescriptionTypedThenClearedDisablesOk()
        {
            Open();
            Select("actionsComboBox", "Version Job");
            Select("jobNameComboBox", "Load_Stock");
            Button ok = Find<Button>("okButton");
            TextBox description = Find<TextBox>("newJobName");

            // OK is enabled while the description is still untouched; typing and then clearing it
            // disables OK.
            Assert.True(ok.Enabled);
            description.Text = "x";
            Assert.True(ok.Enabled);
            description.Text = "";
            Assert.False(ok.Enabled);
        }

        [Fact]
        public void NewJobNameMustBeFreeInTheRepository()
        {
            Open();
            Select("actionsComboBox", "Version All Jobs");
            ClickAndClose("okButton");
            Select("actionsComboBox", "New Job From Version");
            Find<ComboBox>("jobNameComboBox").SelectedIndex = 1;
            Button ok = Find<Button>("okButton");
            TextBox name = Find<TextBox>("newJobName");
            PictureBox status = Find<PictureBox>("tableNameStatus");

            // Index 1 here is version 1, which belongs to Daily_Reports.
            Assert.Equal("Daily_Reports_new", name.Text);
            Assert.True(ok.Enabled);
            // The status icon's pixel at (8,8) is mostly green while the name is free and turns
            // mostly red when the name belongs to an existing job.
            Assert.True(((Bitmap)status.Image).GetPixel(8, 8).G > 128);
            name.Text = "Load_Stock";
            Assert.False(ok.Enabled);
            Assert.True(((Bitmap)status.Image).GetPixel(8, 8).R > 128);
            name.Text = "Load_Stock_2";
            Assert.True(ok.Enabled);
            // A name of whitespace only is refused.
            name.Text = " ";
            Assert.False(ok.Enabled);
        }

        void Open()
        {
            form = new JobVersioning("7", Dsn, "", "");
            form.Show();
            // Handles the messages queued by Show before the test reads any controls.
            Application.DoEvents();
        }

        T Find<T>(string name) where T : Control
        {
            // Searches nested controls as well. A missing name throws IndexOutOfRangeException,
            // and a wrong type throws InvalidCastException.
            return (T)form.Controls.Find(name, true)[0];
        }

        void Select(string comboBox, string text)
        {
            ComboBox box = Find<ComboBox>(comboBox);
            // FindStringExact returns -1 for an unknown text, and -1 clears the selection instead
            // of throwing, so a misspelt text only shows up as a failed assertion later.
            box.SelectedIndex = box.FindStringExact(text);
        }

        // Clicks the button and closes each message box that it opens, as the user would.
        void ClickAndClose(string button)
        {
            // This starts before the click, because the click's message boxes are modal and
            // PerformClick returns only after they close.
            Timer closer = CloseMessageBoxes();
            Find<Button>(button).PerformClick();
            closer.Dispose();
        }

        static Timer CloseMessageBoxes()
        {
            Timer closer = new Timer { Interval = 100 };
            closer.Tick += (sender, e) =>
            {
                // ToList takes a copy, because closing a form changes OpenForms while it is being
                // enumerated.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(open => open.Modal).ToList())
                {
                    box.Close();
                }
            };
            closer.Start();
            // The caller must dispose the timer to stop it.
            return closer;
        }

        static void AssertLogged(string message)
        {
            // The leading space matches the separator that LogWrite puts after the time stamp.
            Assert.Single(File.ReadAllLines(Path.Combine(LogFolder, "JobVersioning-7.log")), line => line.EndsWith(" " + message));
        }

        // The rows of a statement on the repository, each as its values joined by commas.
        static string Values(string sql)
        {
            // Each call opens its own connection without a password, and Fill opens and closes it.
            using (OdbcDataAdapter adapter = new OdbcDataAdapter(sql, "DSN=" + Dsn))
            {
                DataTable rows = new DataTable();
                adapter.Fill(rows);
                // For example, the rows (1,"a") and (2,"b") give "1,a|2,b", no rows give "", and a
                // NULL becomes an empty value.
                return string.Join("|", rows.Rows.Cast<DataRow>().Select(row => string.Join(",", row.ItemArray)));
            }
        }
    }
}
