// Stand-in for Add-in Express (AddinExpress.MSO): ribbon, command-bar and context-menu controls; only the members this product calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AddinExpress.MSO
{
    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);
    public delegate void ADXRibbonCommand_EventHandler(object sender, IRibbonControl control, bool pressed, ADXCancelEventArgs e);
    public delegate void ADXClick_EventHandler(object sender);

    [Flags]
    public enum ADXRibbons
    {
        msrOutlookExplorer = 1, msrOutlookMailCompose = 2, msrOutlookMailRead = 4,
        Workbook = 8, Worksheet = 16, InspectorNote = 32
    }

    public enum ADXRibbonXControlSize { RibbonXControlSizeRegular, RibbonXControlSizeLarge }

    public enum ADXMsoButtonStyle
    {
        adxMsoButtonAutomatic = 0, adxMsoButtonIcon = 1, adxMsoButtonCaption = 2, adxMsoButtonIconAndCaption = 3
    }

    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
    }

    /// <summary>What every control shares: a caption, an image from an image list, child controls.</summary>
    public class ADXControl : Component
    {
        public ADXControl(IContainer container)
        {
            container.Add(this);
        }

        public string Caption { get; set; }
        public int Image { get; set; } = -1;
        public ImageList ImageList { get; set; }
        public Color ImageTransparentColor { get; set; }
        public List<ADXControl> Controls { get; } = new List<ADXControl>();
    }

    public class ADXRibbonControl : ADXControl
    {
        public ADXRibbonControl(IContainer container) : base(container) { }

        public string Id { get; set; }
        public string IdMso { get; set; }
        public ADXRibbons Ribbons { get; set; }

        protected class RibbonControl : IRibbonControl
        {
            public string Id { get; set; }
            public object Context { get; set; }
        }
    }

    public class ADXRibbonTab : ADXRibbonControl
    {
        public ADXRibbonTab(IContainer container) : base(container) { }

        public string Context { get; set; }
    }

    public class ADXRibbonGroup : ADXRibbonControl
    {
        public ADXRibbonGroup(IContainer container) : base(container) { }
    }

    public class ADXRibbonContextMenu : ADXRibbonControl
    {
        public ADXRibbonContextMenu(IContainer container) : base(container) { }

        public List<string> ContextMenuNames { get; } = new List<string>();
    }

    public class ADXRibbonButton : ADXRibbonControl
    {
        public ADXRibbonButton(IContainer container) : base(container) { }

        public ADXRibbonXControlSize Size { get; set; }

        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>Host side: the button was clicked in the window given as context.</summary>
        public void RaiseClick(object context)
        {
            // Every click passes pressed as false. In Add-in Express, a toggle button passes its
            // new pressed state here.
            OnClick?.Invoke(this, new RibbonControl { Id = Id, Context = context }, false);
        }
    }

    public class ADXRibbonCommand : ADXRibbonControl
    {
        public ADXRibbonCommand(IContainer container) : base(container) { }

        public event ADXRibbonCommand_EventHandler OnAction;

        /// <summary>Host side: the built-in command IdMso runs; returns false when a handler cancelled it.</summary>
        public bool RaiseAction(object context)
        {
            var e = new ADXCancelEventArgs();
            // Pressed is always false here as well. In Add-in Express, a command that repurposes a
            // built-in toggle control gets that control's pressed state.
            OnAction?.Invoke(this, new RibbonControl { Id = Id, Context = context }, false, e);
            return !e.Cancel;
        }
    }

    public class ADXCommandBarControl : ADXControl
    {
        public ADXCommandBarControl(IContainer container) : base(container) { }

        public string CommandBarName { get; set; }
        public string CommandBarTag { get; set; }
        public string ControlTag { get; set; }
        public bool Temporary { get; set; }
        public int UpdateCounter { get; set; }
        public bool UseForRibbon { get; set; }
        public ADXOfficeHostApp SupportedApp { get; set; }
        public ADXOfficeHostApp SupportedApps { get; set; }
    }

    public class ADXCommandBar : ADXCommandBarControl
    {
        public ADXCommandBar(IContainer container) : base(container) { }
    }

    public class ADXMainMenu : ADXCommandBarControl
    {
        public ADXMainMenu(IContainer container) : base(container) { }
    }

    public class ADXContextMenu : ADXCommandBarControl
    {
        public ADXContextMenu(IContainer container) : base(container) { }
    }

    public class ADXOlExplorerMainMenu : ADXCommandBarControl
    {
        public ADXOlExplorerMainMenu(IContainer container) : base(container) { }
    }

    public class ADXOlInspectorCommandBar : ADXCommandBarControl
    {
        public ADXOlInspectorCommandBar(IContainer container) : base(container) { }
    }

    public class ADXCommandBarPopup : ADXCommandBarControl
    {
        public ADXCommandBarPopup(IContainer container) : base(container) { }
    }

    public class ADXCommandBarButton : ADXCommandBarControl
    {
        public ADXCommandBarButton(IContainer container) : base(container) { }

        public ADXMsoButtonStyle Style { get; set; }

        public event ADXClick_EventHandler Click;

        /// <summary>Host side: the button was clicked.</summary>
        public void RaiseClick()
        {
            Click?.Invoke(this);
        }
    }
}
