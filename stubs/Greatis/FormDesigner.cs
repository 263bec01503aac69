// Stand-in for Greatis.FormDesigner: a run-time designer over one container control. While Active,
// each child control of DesignedForm that AllowDesign accepts can be dragged with the left mouse
// button; its new location snaps to GridSize. Setting Active to false ends the design session.
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace Greatis.FormDesigner
{
    public delegate bool AllowDesignHandler(IComponent component);

    public class Designer : Component
    {
        private bool _active;
        private Control _dragged;
        private Point _grab;
        private readonly List<Control> _hooked = new List<Control>();

        public event AllowDesignHandler AllowDesign;

        public Control DesignContainer { get; set; }
        public IComponent[] DesignedComponents { get; set; }
        public Control DesignedForm { get; set; }
        public Treasury FormTreasury { get; set; }
        public Size GridSize { get; set; } = new Size(8, 8);
        public string LogFile { get; set; }

        public bool Active
        {
            get { return _active; }
            set
            {
                if (_active == value)
                    return;
                _active = value;
                if (_active)
                    Hook();
                else
                    Unhook();
            }
        }

        private void Hook()
        {
            if (DesignedForm == null)
                return;
            foreach (Control c in DesignedForm.Controls)
            {
                if (AllowDesign != null && !AllowDesign(c))
                    continue;
                c.MouseDown += OnMouseDown;
                c.MouseMove += OnMouseMove;
                c.MouseUp += OnMouseUp;
                _hooked.Add(c);
            }
        }

        private void Unhook()
        {
            foreach (Control c in _hooked)
            {
                c.MouseDown -= OnMouseDown;
                c.MouseMove -= OnMouseMove;
                c.MouseUp -= OnMouseUp;
            }
            _hooked.Clear();
            _dragged = null;
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            _dragged = (Control)sender;
            _grab = e.Location;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragged == null || sender != _dragged)
                return;
            int x = _dragged.Left + e.X - _grab.X;
            int y = _dragged.Top + e.Y - _grab.Y;
            if (GridSize.Width > 0)
                x = x / GridSize.Width * GridSize.Width;
            if (GridSize.Height > 0)
                y = y / GridSize.Height * GridSize.Height;
            _dragged.Location = new Point(x, y);
        }

        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            _dragged = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Unhook();
            base.Dispose(disposing);
        }
    }

    /// <summary>Companion of Designer that keeps the designed components.</summary>
    public class Treasury : Component
    {
        public IComponent[] Components { get; set; }
        public IDesignerHost DesignerHost { get; set; }
        public string LogFile { get; set; }
    }
}
