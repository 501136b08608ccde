// Stands in for Telerik UI for ASP.NET AJAX (RadDock, RadDockZone, RadDockLayout, DockState):
// written from the project's calls. Docks are titled panels inside zones; the layout saves and
// restores each dock's zone, index and collapsed state.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Web.UI.Dock
{
    /// <summary>
    /// Each dock renders as a div holding a title bar and, unless collapsed, a content div. A
    /// zone's docks are its direct RadDock children. When a LoadDockLayout handler is attached,
    /// RadDockLayout raises it in OnLoad and moves each dock the handler listed into the given zone
    /// and index. It raises SaveDockLayout in PreRender with every dock's current zone and index.
    /// DockState carries one dock's position as URL-encoded name=value pairs.
    /// </summary>
    [Flags]
    public enum DefaultCommands
    {
        None = 0,
        ExpandCollapse = 1,
        Close = 2,
        PinUnpin = 4,
        All = ExpandCollapse | Close | PinUnpin
    }
}

namespace Telerik.Web.UI
{
    /// <summary>A command button shown in a dock's title bar.</summary>
    public class DockCommand
    {
        public string Name { get; set; }
        public string Text { get; set; }
    }

    public class DockCommandCollection : List<DockCommand>
    {
    }

    /// <summary>A titled panel that can be collapsed and moved between zones.</summary>
    [ParseChildren(false)]
    public class RadDock : Panel
    {
        private readonly DockCommandCollection _commands = new DockCommandCollection();

        public string Title
        {
            get { return (string)ViewState["Title"] ?? string.Empty; }
            set { ViewState["Title"] = value; }
        }

        public bool Collapsed
        {
            get { return (bool?)ViewState["Collapsed"] ?? false; }
            set { ViewState["Collapsed"] = value; }
        }

        public int Index
        {
            get { return (int?)ViewState["Index"] ?? -1; }
            set { ViewState["Index"] = value; }
        }

        public string UniqueName
        {
            get { return (string)ViewState["UniqueName"] ?? ID; }
            set { ViewState["UniqueName"] = value; }
        }

        public Telerik.Web.UI.Dock.DefaultCommands DefaultCommands
        {
            get { return (Telerik.Web.UI.Dock.DefaultCommands?)ViewState["DefaultCommands"] ?? Telerik.Web.UI.Dock.DefaultCommands.All; }
            set { ViewState["DefaultCommands"] = value; }
        }

        public DockCommandCollection Commands
        {
            get { return _commands; }
        }

        /// <summary>The zone currently holding the dock, if any.</summary>
        public RadDockZone DockZone
        {
            get
            {
                Control parent = Parent;
                while (parent != null && !(parent is RadDockZone))
                    parent = parent.Parent;
                return parent as RadDockZone;
            }
        }

        public DockState GetState()
        {
            RadDockZone zone = DockZone;
            return new DockState
            {
                UniqueName = UniqueName,
                DockZoneID = zone == null ? string.Empty : zone.ID,
                Index = zone == null ? Index : zone.Docks.IndexOf(this),
                Collapsed = Collapsed,
                Title = Title
            };
        }

        public void ApplyState(DockState state)
        {
            if (state == null)
                return;
            Collapsed = state.Collapsed;
            Index = state.Index;
            if (!string.IsNullOrEmpty(state.Title))
                Title = state.Title;
        }

        /// <summary>
        /// Only the title is written to the title bar, and Commands and DefaultCommands are never
        /// read here. The Telerik dock shows them as buttons in its title bar.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "rdTitleBar");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.WriteEncodedText(Title);
            writer.RenderEndTag();
            if (!Collapsed)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Class, "rdContent");
                writer.RenderBeginTag(HtmlTextWriterTag.Div);
                base.RenderContents(writer);
                writer.RenderEndTag();
            }
        }
    }

    /// <summary>A div holding docks in order.</summary>
    public class RadDockZone : Panel
    {
        public List<RadDock> Docks
        {
            get { return Controls.OfType<RadDock>().ToList(); }
        }
    }

    /// <summary>
    /// Groups the zones of a page. LoadDockLayout is raised on load so the page can fill in saved
    /// positions, which are then applied; SaveDockLayout is raised before rendering.
    /// </summary>
    public class RadDockLayout : Control
    {
        public event DockLayoutEventHandler LoadDockLayout;
        public event DockLayoutEventHandler SaveDockLayout;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (LoadDockLayout == null)
                return;
            var args = new DockLayoutEventArgs();
            LoadDockLayout(this, args);
            ApplyPositions(args);
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (SaveDockLayout == null)
                return;
            var args = new DockLayoutEventArgs();
            foreach (RadDock dock in AllDocks(this))
            {
                DockState state = dock.GetState();
                args.Positions[state.UniqueName] = state.DockZoneID;
                args.Indices[state.UniqueName] = state.Index;
            }
            SaveDockLayout(this, args);
        }

        public List<DockState> GetRegisteredDocksState()
        {
            return AllDocks(this).Select(d => d.GetState()).ToList();
        }

        /// <summary>
        /// The Telerik layout lets users drag docks between zones in the browser. Here docks move
        /// only through this method, using the positions a LoadDockLayout handler supplies.
        /// </summary>
        private void ApplyPositions(DockLayoutEventArgs args)
        {
            List<RadDockZone> zones = AllZones(this).ToList();
            foreach (RadDock dock in AllDocks(this).ToList())
            {
                string zoneId;
                if (!args.Positions.TryGetValue(dock.UniqueName, out zoneId))
                    continue;
                RadDockZone zone = zones.FirstOrDefault(z => z.ID == zoneId);
                if (zone == null)
                    continue;
                int index;
                if (!args.Indices.TryGetValue(dock.UniqueName, out index))
                    index = zone.Controls.Count;
                dock.Parent.Controls.Remove(dock);
                zone.Controls.AddAt(Math.Max(0, Math.Min(index, zone.Controls.Count)), dock);
            }
        }

        private static IEnumerable<RadDock> AllDocks(Control root)
        {
            foreach (Control child in root.Controls)
            {
                if (child is RadDock)
                    yield return (RadDock)child;
                foreach (RadDock dock in AllDocks(child))
                    yield return dock;
            }
        }

        private static IEnumerable<RadDockZone> AllZones(Control root)
        {
            foreach (Control child in root.Controls)
            {
                if (child is RadDockZone)
                    yield return (RadDockZone)child;
                foreach (RadDockZone zone in AllZones(child))
                    yield return zone;
            }
        }
    }

    public delegate void DockLayoutEventHandler(object sender, DockLayoutEventArgs e);

    public class DockLayoutEventArgs : EventArgs
    {
        private readonly Dictionary<string, string> _positions = new Dictionary<string, string>();
        private readonly Dictionary<string, int> _indices = new Dictionary<string, int>();

        /// <summary>Dock unique name to dock zone ID.</summary>
        public Dictionary<string, string> Positions
        {
            get { return _positions; }
        }

        /// <summary>Dock unique name to index inside its zone.</summary>
        public Dictionary<string, int> Indices
        {
            get { return _indices; }
        }
    }

    /// <summary>A dock's saved position; ToString and Deserialize round-trip it as text.</summary>
    [Serializable]
    public class DockState
    {
        public string UniqueName { get; set; }
        public string DockZoneID { get; set; }
        public int Index { get; set; }
        public bool Collapsed { get; set; }
        public string Title { get; set; }

        public override string ToString()
        {
            return string.Join("&", new[]
            {
                "UniqueName=" + HttpUtility.UrlEncode(UniqueName ?? string.Empty),
                "DockZoneID=" + HttpUtility.UrlEncode(DockZoneID ?? string.Empty),
                "Index=" + Index,
                "Collapsed=" + Collapsed,
                "Title=" + HttpUtility.UrlEncode(Title ?? string.Empty)
            });
        }

        public static DockState Deserialize(string text)
        {
            NameValueCollection values = HttpUtility.ParseQueryString(text ?? string.Empty);
            int index;
            bool collapsed;
            return new DockState
            {
                UniqueName = values["UniqueName"],
                DockZoneID = values["DockZoneID"],
                Index = int.TryParse(values["Index"], out index) ? index : -1,
                Collapsed = bool.TryParse(values["Collapsed"], out collapsed) && collapsed,
                Title = values["Title"]
            };
        }
    }
}
