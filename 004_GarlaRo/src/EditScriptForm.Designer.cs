namespace GarlaRo
{
    partial class EditScriptForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditScriptForm));
            this.cbScriptList = new System.Windows.Forms.ComboBox();
            this.btnLoadScript = new System.Windows.Forms.Button();
            this.btnSaveScript = new System.Windows.Forms.Button();
            this.btnDelScript = new System.Windows.Forms.Button();
            this.listViewTask = new System.Windows.Forms.ListView();
            this.number = new System.Windows.Forms.ColumnHeader();
            this.id = new System.Windows.Forms.ColumnHeader();
            this.name = new System.Windows.Forms.ColumnHeader();
            this.option = new System.Windows.Forms.ColumnHeader();
            this.panelAddButtons = new System.Windows.Forms.Panel();
            this.labelInfo = new System.Windows.Forms.Label();
            this.btnAddResultSend = new System.Windows.Forms.Button();
            this.btnDelLock = new System.Windows.Forms.Button();
            this.btnAddTelCall = new System.Windows.Forms.Button();
            this.btnAddVibrator = new System.Windows.Forms.Button();
            this.btnAddSound = new System.Windows.Forms.Button();
            this.btnAddGPS = new System.Windows.Forms.Button();
            this.btnAddLaunchApp = new System.Windows.Forms.Button();
            this.btnAddPowerDown = new System.Windows.Forms.Button();
            this.btnAddDeleteFile = new System.Windows.Forms.Button();
            this.btnAddLock = new System.Windows.Forms.Button();
            this.btnAddReset = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.panelControl = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnDown = new ImageButton();
            this.btnUp = new ImageButton();
            this.panelAddButtons.SuspendLayout();
            this.panelControl.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbScriptList
            // 
            resources.ApplyResources(this.cbScriptList, "cbScriptList");
            this.cbScriptList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;
            this.cbScriptList.Name = "cbScriptList";
            // 
            // btnLoadScript
            // 
            resources.ApplyResources(this.btnLoadScript, "btnLoadScript");
            this.btnLoadScript.Name = "btnLoadScript";
            this.btnLoadScript.Click += new System.EventHandler(this.btnLoadScript_Click);
            // 
            // btnSaveScript
            // 
            resources.ApplyResources(this.btnSaveScript, "btnSaveScript");
            this.btnSaveScript.Name = "btnSaveScript";
            this.btnSaveScript.Click += new System.EventHandler(this.btnSaveScript_Click);
            // 
            // btnDelScript
            // 
            resources.ApplyResources(this.btnDelScript, "btnDelScript");
            this.btnDelScript.Name = "btnDelScript";
            this.btnDelScript.Click += new System.EventHandler(this.btnDelScript_Click);
            // 
            // listViewTask
            // 
            resources.ApplyResources(this.listViewTask, "listViewTask");
            this.listViewTask.Columns.Add(this.number);
            this.listViewTask.Columns.Add(this.id);
            this.listViewTask.Columns.Add(this.name);
            this.listViewTask.Columns.Add(this.option);
            this.listViewTask.FullRowSelect = true;
            this.listViewTask.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listViewTask.Name = "listViewTask";
            this.listViewTask.View = System.Windows.Forms.View.Details;
            this.listViewTask.ItemActivate += new System.EventHandler(this.listViewTask_ItemActivate);
            this.listViewTask.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listViewTask_ItemCheck);
            // 
            // number
            // 
            resources.ApplyResources(this.number, "number");
            // 
            // id
            // 
            resources.ApplyResources(this.id, "id");
            // 
            // name
            // 
            resources.ApplyResources(this.name, "name");
            // 
            // option
            // 
            resources.ApplyResources(this.option, "option");
            // 
            // panelAddButtons
            // 
            resources.ApplyResources(this.panelAddButtons, "panelAddButtons");
            this.panelAddButtons.BackColor = System.Drawing.SystemColors.Info;
            this.panelAddButtons.Controls.Add(this.labelInfo);
            this.panelAddButtons.Controls.Add(this.btnAddResultSend);
            this.panelAddButtons.Controls.Add(this.btnDelLock);
            this.panelAddButtons.Controls.Add(this.btnAddTelCall);
            this.panelAddButtons.Controls.Add(this.btnAddVibrator);
            this.panelAddButtons.Controls.Add(this.btnAddSound);
            this.panelAddButtons.Controls.Add(this.btnAddGPS);
            this.panelAddButtons.Controls.Add(this.btnAddLaunchApp);
            this.panelAddButtons.Controls.Add(this.btnAddPowerDown);
            this.panelAddButtons.Controls.Add(this.btnAddDeleteFile);
            this.panelAddButtons.Controls.Add(this.btnAddLock);
            this.panelAddButtons.Controls.Add(this.btnAddReset);
            this.panelAddButtons.Name = "panelAddButtons";
            // 
            // labelInfo
            // 
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.labelInfo.Name = "labelInfo";
            // 
            // btnAddResultSend
            // 
            resources.ApplyResources(this.btnAddResultSend, "btnAddResultSend");
            this.btnAddResultSend.Name = "btnAddResultSend";
            this.btnAddResultSend.Click += new System.EventHandler(this.btnAddResultSend_Click);
            // 
            // btnDelLock
            // 
            resources.ApplyResources(this.btnDelLock, "btnDelLock");
            this.btnDelLock.Name = "btnDelLock";
            this.btnDelLock.Click += new System.EventHandler(this.btnDelLock_Click);
            // 
            // btnAddTelCall
            // 
            resources.ApplyResources(this.btnAddTelCall, "btnAddTelCall");
            this.btnAddTelCall.Name = "btnAddTelCall";
            this.btnAddTelCall.Click += new System.EventHandler(this.btnAddTelCall_Click);
            // 
            // btnAddVibrator
            // 
            resources.ApplyResources(this.btnAddVibrator, "btnAddVibrator");
            this.btnAddVibrator.Name = "btnAddVibrator";
            this.btnAddVibrator.Click += new System.EventHandler(this.btnAddVibrator_Click);
            // 
            // btnAddSound
            // 
            resources.ApplyResources(this.btnAddSound, "btnAddSound");
            this.btnAddSound.Name = "btnAddSound";
            this.btnAddSound.Click += new System.EventHandler(this.btnAddSound_Click);
            // 
            // btnAddGPS
            // 
            resources.ApplyResources(this.btnAddGPS, "btnAddGPS");
            this.btnAddGPS.Name = "btnAddGPS";
            this.btnAddGPS.Click += new System.EventHandler(this.btnAddGPS_Click);
            // 
            // btnAddLaunchApp
            // 
            resources.ApplyResources(this.btnAddLaunchApp, "btnAddLaunchApp");
            this.btnAddLaunchApp.Name = "btnAddLaunchApp";
            this.btnAddLaunchApp.Click += new System.EventHandler(this.btnAddLaunchApp_Click);
            // 
            // btnAddPowerDown
            // 
            resources.ApplyResources(this.btnAddPowerDown, "btnAddPowerDown");
            this.btnAddPowerDown.Name = "btnAddPowerDown";
            this.btnAddPowerDown.Click += new System.EventHandler(this.btnAddPowerDown_Click);
            // 
            // btnAddDeleteFile
            // 
            resources.ApplyResources(this.btnAddDeleteFile, "btnAddDeleteFile");
            this.btnAddDeleteFile.Name = "btnAddDeleteFile";
            this.btnAddDeleteFile.Click += new System.EventHandler(this.btnAddDeleteFile_Click);
            // 
            // btnAddLock
            // 
            resources.ApplyResources(this.btnAddLock, "btnAddLock");
            this.btnAddLock.Name = "btnAddLock";
            this.btnAddLock.Click += new System.EventHandler(this.btnAddLock_Click);
            // 
            // btnAddReset
            // 
            resources.ApplyResources(this.btnAddReset, "btnAddReset");
            this.btnAddReset.Name = "btnAddReset";
            this.btnAddReset.Click += new System.EventHandler(this.btnAddReset_Click);
            // 
            // btnDelete
            // 
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // panelControl
            // 
            resources.ApplyResources(this.panelControl, "panelControl");
            this.panelControl.Controls.Add(this.btnOK);
            this.panelControl.Name = "panelControl";
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.btnDown);
            this.panel1.Controls.Add(this.btnUp);
            this.panel1.Controls.Add(this.listViewTask);
            this.panel1.Controls.Add(this.btnDelete);
            this.panel1.Controls.Add(this.cbScriptList);
            this.panel1.Controls.Add(this.btnLoadScript);
            this.panel1.Controls.Add(this.btnSaveScript);
            this.panel1.Controls.Add(this.btnDelScript);
            this.panel1.Name = "panel1";
            // 
            // btnDown
            // 
            resources.ApplyResources(this.btnDown, "btnDown");
            this.btnDown.BackColor = System.Drawing.SystemColors.Control;
            this.btnDown.Image = ((System.Drawing.Image)(resources.GetObject("btnDown.Image")));
            this.btnDown.Name = "btnDown";
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            resources.ApplyResources(this.btnUp, "btnUp");
            this.btnUp.BackColor = System.Drawing.SystemColors.Control;
            this.btnUp.Image = ((System.Drawing.Image)(resources.GetObject("btnUp.Image")));
            this.btnUp.Name = "btnUp";
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // EditScriptForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.panelAddButtons);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panelControl);
            this.MinimizeBox = false;
            this.Name = "EditScriptForm";
            this.Load += new System.EventHandler(this.EditScriptForm_Load);
            this.Activated += new System.EventHandler(this.EditScriptForm_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.EditScriptForm_Closing);
            this.panelAddButtons.ResumeLayout(false);
            this.panelControl.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ComboBox cbScriptList;
        private System.Windows.Forms.Button btnLoadScript;
        private System.Windows.Forms.Button btnSaveScript;
        private System.Windows.Forms.Button btnDelScript;
        private System.Windows.Forms.ListView listViewTask;
        private System.Windows.Forms.Panel panelAddButtons;
        private System.Windows.Forms.Button btnAddResultSend;
        private System.Windows.Forms.Button btnDelLock;
        private System.Windows.Forms.Button btnAddTelCall;
        private System.Windows.Forms.Button btnAddVibrator;
        private System.Windows.Forms.Button btnAddSound;
        private System.Windows.Forms.Button btnAddGPS;
        private System.Windows.Forms.Button btnAddLaunchApp;
        private System.Windows.Forms.Button btnAddPowerDown;
        private System.Windows.Forms.Button btnAddDeleteFile;
        private System.Windows.Forms.Button btnAddLock;
        private System.Windows.Forms.Button btnAddReset;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.ColumnHeader number;
        private System.Windows.Forms.ColumnHeader id;
        private System.Windows.Forms.ColumnHeader name;
        private System.Windows.Forms.ColumnHeader option;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.Panel panelControl;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Panel panel1;
        private ImageButton btnDown;
        private ImageButton btnUp;
    }
}
