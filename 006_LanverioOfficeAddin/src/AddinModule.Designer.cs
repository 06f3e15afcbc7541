namespace Lanverio.OfficeAddin
{
    partial class AddinModule
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private AddinExpress.MSO.ADXRibbonTab adxRibbonTab1;
        private AddinExpress.MSO.ADXRibbonGroup adxRibbonGroup1;
        private AddinExpress.MSO.ADXRibbonButton adxRibbonButton1;
        private AddinExpress.MSO.ADXRibbonButton adxRibbonButton2;
        private AddinExpress.MSO.ADXRibbonButton adxRibbonButton3;
        private AddinExpress.MSO.ADXRibbonButton adxRibbonButton4;
        private AddinExpress.MSO.ADXRibbonCommand adxRibbonCommand1;
        private AddinExpress.MSO.ADXRibbonButton adxRibbonButton5;
        private AddinExpress.MSO.ADXExcelAppEvents adxExcelEvents;
        private AddinExpress.MSO.ADXWordAppEvents adxWordEvents;
        private AddinExpress.MSO.ADXCommandBar adxCommandBar1;
        private AddinExpress.MSO.ADXCommandBarButton adxCommandBarButton1;
        private AddinExpress.MSO.ADXCommandBarButton adxCommandBarButton2;
        private AddinExpress.MSO.ADXCommandBarButton adxCommandBarButton3;
        private AddinExpress.MSO.ADXMainMenu adxMainMenu1;
        private AddinExpress.MSO.ADXCommandBarPopup adxCommandBarPopup1;
        private AddinExpress.MSO.ADXCommandBarButton adxCommandBarButton4;
        private AddinExpress.MSO.ADXCommandBarButton adxCommandBarButton5;
        private AddinExpress.MSO.ADXMainMenu adxMainMenu2;
        private AddinExpress.MSO.ADXCommandBarPopup adxCommandBarPopup2;
        private AddinExpress.MSO.ADXCommandBarButton adxCommandBarButton6;
        private AddinExpress.MSO.ADXCommandBarButton adxCommandBarButton7;
        private AddinExpress.MSO.ADXMainMenu adxMainMenu3;
        private AddinExpress.MSO.ADXCommandBarPopup adxCommandBarPopup3;
        private AddinExpress.MSO.ADXCommandBarButton adxCommandBarButton8;
        private AddinExpress.MSO.ADXCommandBarButton adxCommandBarButton9;
        private AddinExpress.MSO.ADXPowerPointAppEvents adxPowerPointEvents;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddinModule));
            this.adxRibbonTab1 = new AddinExpress.MSO.ADXRibbonTab(this.components);
            this.adxRibbonGroup1 = new AddinExpress.MSO.ADXRibbonGroup(this.components);
            this.adxRibbonButton1 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonButton2 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonButton3 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonButton4 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonButton5 = new AddinExpress.MSO.ADXRibbonButton(this.components);
            this.adxRibbonCommand1 = new AddinExpress.MSO.ADXRibbonCommand(this.components);
            this.adxExcelEvents = new AddinExpress.MSO.ADXExcelAppEvents(this.components);
            this.adxWordEvents = new AddinExpress.MSO.ADXWordAppEvents(this.components);
            this.adxCommandBar1 = new AddinExpress.MSO.ADXCommandBar(this.components);
            this.adxCommandBarButton1 = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxCommandBarButton2 = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxCommandBarButton3 = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxMainMenu1 = new AddinExpress.MSO.ADXMainMenu(this.components);
            this.adxCommandBarPopup1 = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this.adxCommandBarButton4 = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxCommandBarButton5 = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxMainMenu2 = new AddinExpress.MSO.ADXMainMenu(this.components);
            this.adxCommandBarPopup2 = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this.adxCommandBarButton6 = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxCommandBarButton7 = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxMainMenu3 = new AddinExpress.MSO.ADXMainMenu(this.components);
            this.adxCommandBarPopup3 = new AddinExpress.MSO.ADXCommandBarPopup(this.components);
            this.adxCommandBarButton8 = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxCommandBarButton9 = new AddinExpress.MSO.ADXCommandBarButton(this.components);
            this.adxPowerPointEvents = new AddinExpress.MSO.ADXPowerPointAppEvents(this.components);
            // 
            // adxRibbonTab1
            // 
            resources.ApplyResources(this.adxRibbonTab1, "adxRibbonTab1");
            this.adxRibbonTab1.Controls.Add(this.adxRibbonGroup1);
            this.adxRibbonTab1.Id = "adxRibbonTab_8c1df5bfcdca4fe9a9c364fb476e02af";
            this.adxRibbonTab1.IdMso = "TabHome";
            this.adxRibbonTab1.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.Worksheet | AddinExpress.MSO.ADXRibbons.InspectorNote | AddinExpress.MSO.ADXRibbons.Workbook)));
            // 
            // adxRibbonGroup1
            // 
            resources.ApplyResources(this.adxRibbonGroup1, "adxRibbonGroup1");
            this.adxRibbonGroup1.Controls.Add(this.adxRibbonButton1);
            this.adxRibbonGroup1.Controls.Add(this.adxRibbonButton2);
            this.adxRibbonGroup1.Controls.Add(this.adxRibbonButton3);
            this.adxRibbonGroup1.Controls.Add(this.adxRibbonButton4);
            this.adxRibbonGroup1.Controls.Add(this.adxRibbonButton5);
            this.adxRibbonGroup1.Id = "adxRibbonGroup_5454bc8fa8f44eeb8d78c6696be8034f";
            this.adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonGroup1.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.Worksheet | AddinExpress.MSO.ADXRibbons.InspectorNote | AddinExpress.MSO.ADXRibbons.Workbook)));
            // 
            // adxRibbonButton1
            // 
            resources.ApplyResources(this.adxRibbonButton1, "adxRibbonButton1");
            this.adxRibbonButton1.Id = "adxRibbonButton_bbd59cc44a984ab5adc432aa605492ca";
            this.adxRibbonButton1.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton1.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.Worksheet | AddinExpress.MSO.ADXRibbons.InspectorNote | AddinExpress.MSO.ADXRibbons.Workbook)));
            // 
            // adxRibbonButton2
            // 
            resources.ApplyResources(this.adxRibbonButton2, "adxRibbonButton2");
            this.adxRibbonButton2.Id = "adxRibbonButton_a40d7bff530842caa00efac6e2b495ab";
            this.adxRibbonButton2.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton2.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.Worksheet | AddinExpress.MSO.ADXRibbons.InspectorNote | AddinExpress.MSO.ADXRibbons.Workbook)));
            // 
            // adxRibbonButton3
            // 
            resources.ApplyResources(this.adxRibbonButton3, "adxRibbonButton3");
            this.adxRibbonButton3.Id = "adxRibbonButton_10aa9d5ee5b64b90967cce9aa6ac6f51";
            this.adxRibbonButton3.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton3.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.Worksheet | AddinExpress.MSO.ADXRibbons.InspectorNote | AddinExpress.MSO.ADXRibbons.Workbook)));
            // 
            // adxRibbonButton4
            // 
            resources.ApplyResources(this.adxRibbonButton4, "adxRibbonButton4");
            this.adxRibbonButton4.Id = "adxRibbonButton_ddbb146ed7b048a78e6213c46fb5127e";
            this.adxRibbonButton4.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton4.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.Worksheet | AddinExpress.MSO.ADXRibbons.InspectorNote | AddinExpress.MSO.ADXRibbons.Workbook)));
            // 
            // adxRibbonButton5
            // 
            resources.ApplyResources(this.adxRibbonButton5, "adxRibbonButton5");
            this.adxRibbonButton5.Id = "adxRibbonButton_7122337ae8354f029c0cf43e7a30e01c";
            this.adxRibbonButton5.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.adxRibbonButton5.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.Worksheet | AddinExpress.MSO.ADXRibbons.InspectorNote | AddinExpress.MSO.ADXRibbons.Workbook)));
            // 
            // adxRibbonCommand1
            // 
            this.adxRibbonCommand1.Id = "adxRibbonCommand_e14b00e35fdd48c4baf58de2e71e7846";
            this.adxRibbonCommand1.IdMso = "FileSave";
            this.adxRibbonCommand1.Ribbons = ((AddinExpress.MSO.ADXRibbons)((AddinExpress.MSO.ADXRibbons.Worksheet | AddinExpress.MSO.ADXRibbons.InspectorNote | AddinExpress.MSO.ADXRibbons.Workbook)));
            this.adxRibbonCommand1.OnAction += new AddinExpress.MSO.ADXRibbonCommand_EventHandler(this.adxRibbonCommand1_OnAction);
            // 
            // adxCommandBar1
            // 
            resources.ApplyResources(this.adxCommandBar1, "adxCommandBar1");
            this.adxCommandBar1.CommandBarTag = "31cfb3c4-c275-43f3-8bdc-decdb90e588c";
            this.adxCommandBar1.Controls.Add(this.adxCommandBarButton1);
            this.adxCommandBar1.Controls.Add(this.adxCommandBarButton2);
            this.adxCommandBar1.Controls.Add(this.adxCommandBarButton3);
            this.adxCommandBar1.UpdateCounter = 2;
            // 
            // adxCommandBarButton1
            // 
            resources.ApplyResources(this.adxCommandBarButton1, "adxCommandBarButton1");
            this.adxCommandBarButton1.ControlTag = "123b82f3-5885-4e03-8308-eb9e0d378f88";
            this.adxCommandBarButton1.ImageTransparentColor = System.Drawing.Color.Transparent;
            // 
            // adxCommandBarButton2
            // 
            resources.ApplyResources(this.adxCommandBarButton2, "adxCommandBarButton2");
            this.adxCommandBarButton2.ControlTag = "54941a97-5071-495e-8de2-810a0a8150a4";
            this.adxCommandBarButton2.ImageTransparentColor = System.Drawing.Color.Transparent;
            // 
            // adxCommandBarButton3
            // 
            resources.ApplyResources(this.adxCommandBarButton3, "adxCommandBarButton3");
            this.adxCommandBarButton3.ControlTag = "ee66d915-571b-47cc-9237-5b5d243625bf";
            this.adxCommandBarButton3.ImageTransparentColor = System.Drawing.Color.Transparent;
            // 
            // adxMainMenu1
            // 
            resources.ApplyResources(this.adxMainMenu1, "adxMainMenu1");
            this.adxMainMenu1.CommandBarTag = "174d10de-ee4f-42a9-9698-461294e9232f";
            this.adxMainMenu1.Controls.Add(this.adxCommandBarPopup1);
            this.adxMainMenu1.SupportedApp = AddinExpress.MSO.ADXOfficeHostApp.ohaWord;
            this.adxMainMenu1.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaWord;
            this.adxMainMenu1.UpdateCounter = 2;
            // 
            // adxCommandBarPopup1
            // 
            resources.ApplyResources(this.adxCommandBarPopup1, "adxCommandBarPopup1");
            this.adxCommandBarPopup1.Controls.Add(this.adxCommandBarButton4);
            this.adxCommandBarPopup1.Controls.Add(this.adxCommandBarButton5);
            this.adxCommandBarPopup1.ControlTag = "df9b1e5e-e89d-4bf1-9c73-a42644a2e3a9";
            // 
            // adxCommandBarButton4
            // 
            resources.ApplyResources(this.adxCommandBarButton4, "adxCommandBarButton4");
            this.adxCommandBarButton4.ControlTag = "46c800b7-c5a5-4dc6-a847-a811ba7881d9";
            this.adxCommandBarButton4.ImageTransparentColor = System.Drawing.Color.Transparent;
            // 
            // adxCommandBarButton5
            // 
            resources.ApplyResources(this.adxCommandBarButton5, "adxCommandBarButton5");
            this.adxCommandBarButton5.ControlTag = "11923dda-f1df-425a-8c98-ac4a8185c38a";
            this.adxCommandBarButton5.ImageTransparentColor = System.Drawing.Color.Transparent;
            // 
            // adxMainMenu2
            // 
            resources.ApplyResources(this.adxMainMenu2, "adxMainMenu2");
            this.adxMainMenu2.CommandBarTag = "423a4238-8044-4d39-8f64-c7f30f1ed26e";
            this.adxMainMenu2.Controls.Add(this.adxCommandBarPopup2);
            this.adxMainMenu2.SupportedApp = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.adxMainMenu2.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaExcel;
            this.adxMainMenu2.UpdateCounter = 3;
            // 
            // adxCommandBarPopup2
            // 
            resources.ApplyResources(this.adxCommandBarPopup2, "adxCommandBarPopup2");
            this.adxCommandBarPopup2.Controls.Add(this.adxCommandBarButton6);
            this.adxCommandBarPopup2.Controls.Add(this.adxCommandBarButton7);
            this.adxCommandBarPopup2.ControlTag = "1c63a7c0-a8e7-4b3a-b339-ef7231baa34b";
            // 
            // adxCommandBarButton6
            // 
            resources.ApplyResources(this.adxCommandBarButton6, "adxCommandBarButton6");
            this.adxCommandBarButton6.ControlTag = "8eb682b8-d52b-426b-84de-18fff955799f";
            this.adxCommandBarButton6.ImageTransparentColor = System.Drawing.Color.Transparent;
            // 
            // adxCommandBarButton7
            // 
            resources.ApplyResources(this.adxCommandBarButton7, "adxCommandBarButton7");
            this.adxCommandBarButton7.ControlTag = "912e134d-ead9-4f0a-a227-f68e09731b08";
            this.adxCommandBarButton7.ImageTransparentColor = System.Drawing.Color.Transparent;
            // 
            // adxMainMenu3
            // 
            resources.ApplyResources(this.adxMainMenu3, "adxMainMenu3");
            this.adxMainMenu3.CommandBarTag = "ee0db683-b851-4232-9a69-33e4722ddd21";
            this.adxMainMenu3.Controls.Add(this.adxCommandBarPopup3);
            this.adxMainMenu3.SupportedApp = AddinExpress.MSO.ADXOfficeHostApp.ohaPowerPoint;
            this.adxMainMenu3.SupportedApps = AddinExpress.MSO.ADXOfficeHostApp.ohaPowerPoint;
            this.adxMainMenu3.UpdateCounter = 5;
            // 
            // adxCommandBarPopup3
            // 
            resources.ApplyResources(this.adxCommandBarPopup3, "adxCommandBarPopup3");
            this.adxCommandBarPopup3.Controls.Add(this.adxCommandBarButton8);
            this.adxCommandBarPopup3.Controls.Add(this.adxCommandBarButton9);
            this.adxCommandBarPopup3.ControlTag = "dec55c79-2bf7-4d6f-ab01-a79399832971";
            // 
            // adxCommandBarButton8
            // 
            resources.ApplyResources(this.adxCommandBarButton8, "adxCommandBarButton8");
            this.adxCommandBarButton8.ControlTag = "946e517d-7e93-46ac-ba28-6ea906456c12";
            this.adxCommandBarButton8.ImageTransparentColor = System.Drawing.Color.Transparent;
            // 
            // adxCommandBarButton9
            // 
            resources.ApplyResources(this.adxCommandBarButton9, "adxCommandBarButton9");
            this.adxCommandBarButton9.ControlTag = "1209f834-0a21-4026-b232-95026b7dcf88";
            this.adxCommandBarButton9.ImageTransparentColor = System.Drawing.Color.Transparent;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.SupportedApps = ((AddinExpress.MSO.ADXOfficeHostApp)((AddinExpress.MSO.ADXOfficeHostApp.ohaWord | AddinExpress.MSO.ADXOfficeHostApp.ohaExcel)
                        | AddinExpress.MSO.ADXOfficeHostApp.ohaPowerPoint));
            this.AddinInitialize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinInitialize);
            this.AddinStartupComplete += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinStartupComplete);
            this.AddinFinalize += new AddinExpress.MSO.ADXEvents_EventHandler(this.AddinModule_AddinFinalize);
            this.OnSendMessage += new AddinExpress.MSO.ADXSendMessage_EventHandler(this.AddinModule_OnSendMessage);
            this.OnUnregister += new System.EventHandler(this.AddinModule_OnUnregister);
            this.OnRibbonBeforeCreate += new AddinExpress.MSO.ADXRibbonBeforeCreate_EventHandler(this.AddinModule_OnRibbonBeforeCreate);

        }

        #endregion
    }
}
