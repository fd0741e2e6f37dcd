// Stand-in for Microsoft.VisualBasic.PowerPacks (ShapeContainer, LineShape), which no registry reachable here
// serves. A ShapeContainer takes no room of its own: it draws its lines on the control it is added to, under
// that control's children, so that containers never hide each other or the boxes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.VisualBasic.PowerPacks
{
    public class ShapeContainer : Control
    {
        internal List<LineShape> lShapes = new List<LineShape>();
        private Control m_oHost;

        public ShapeContainer()
        {
            Size = Size.Empty;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            if (m_oHost != null) m_oHost.Paint -= Host_Paint;
            m_oHost = Parent;
            if (m_oHost != null) m_oHost.Paint += Host_Paint;
            Redraw();
        }

        internal void Redraw()
        {
            if (m_oHost != null) m_oHost.Invalidate();
        }

        /// <summary>
        /// Lines are always drawn in black, one pixel wide. The PowerPacks LineShape also has
        /// BorderColor and BorderWidth, which this stub lacks.
        /// </summary>
        private void Host_Paint(object sender, PaintEventArgs e)
        {
            foreach (LineShape oLine in lShapes)
                if (oLine.Visible)
                    e.Graphics.DrawLine(Pens.Black, oLine.X1, oLine.Y1, oLine.X2, oLine.Y2);
        }
    }

    public class LineShape
    {
        private ShapeContainer m_oParent;
        private int m_iX1, m_iY1, m_iX2, m_iY2;
        private bool m_bVisible = true;

        public ShapeContainer Parent
        {
            get { return m_oParent; }
            set
            {
                if (m_oParent != null) m_oParent.lShapes.Remove(this);
                m_oParent = value;
                if (m_oParent != null) m_oParent.lShapes.Add(this);
                Changed();
            }
        }

        public int X1 { get { return m_iX1; } set { m_iX1 = value; Changed(); } }
        public int Y1 { get { return m_iY1; } set { m_iY1 = value; Changed(); } }
        public int X2 { get { return m_iX2; } set { m_iX2 = value; Changed(); } }
        public int Y2 { get { return m_iY2; } set { m_iY2 = value; Changed(); } }
        public bool Visible { get { return m_bVisible; } set { m_bVisible = value; Changed(); } }

        private void Changed()
        {
            if (m_oParent != null) m_oParent.Redraw();
        }
    }
}
