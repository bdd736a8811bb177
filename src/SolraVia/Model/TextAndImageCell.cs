/*
 * Draws one column-wide image at the top-left of each cell in a DataGridView text column, with the
 * cell text pushed to the right of it. The column holds the image and its size, and setting the
 * image widens the default left padding so base painting shifts the text. Each cell then paints
 * the image over its own bounds.
 */
using System.Windows.Forms;
using System.Drawing;

namespace SolraVia.Model
{
    public class TextAndImageColumn : DataGridViewTextBoxColumn
    {
        private Image imageValue;
        private Size imageSize;

        public TextAndImageColumn()
        {
            this.CellTemplate = new TextAndImageCell();
        }

        /// <summary>
        /// Base cloning does not carry these private fields, so they are copied by hand; the clone
        /// refers to the same Image object.
        /// </summary>
        public override object Clone()
        {
            TextAndImageColumn c = base.Clone() as TextAndImageColumn;
            c.imageValue = this.imageValue;
            c.imageSize = this.imageSize;
            return c;
        }

        public Image Image
        {
            get
            {
                return this.imageValue;
            }
            set
            {
                if (this.Image != value)
                {
                    this.imageValue = value;
                    this.imageSize = value?.Size ?? Size.Empty;
                    if (this.InheritedStyle != null)
                    {
                        Padding inheritedPadding = this.InheritedStyle.Padding;
                        // Left padding becomes the image width, and the inherited top, right and
                        // bottom padding are kept. For example, a 16x16 image gives a left padding
                        // of 16, and a null image gives 0 through Size.Empty. This only happens
                        // while InheritedStyle is available.
                        this.DefaultCellStyle.Padding = new Padding(this.imageSize.Width,
                            inheritedPadding.Top, inheritedPadding.Right, inheritedPadding.Bottom);
                    }
                }
            }
        }

        private TextAndImageCell TextAndImageCellTemplate
        {
            get
            {
                return this.CellTemplate as TextAndImageCell;
            }
        }

        internal Size ImageSize
        {
            get
            {
                return this.imageSize;
            }
        }
    }

    public class TextAndImageCell : DataGridViewTextBoxCell
    {
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Vẽ nền và chữ (chữ nằm sau phần lề trái mà cột dành cho hình)
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue,
                errorText, cellStyle, advancedBorderStyle, paintParts);

            TextAndImageColumn column = this.OwningColumn as TextAndImageColumn;
            // The image is drawn after base painting so it sits on top of the background. The
            // container and clip keep it inside this cell and restore the graphics state
            // afterwards.
            if (column != null && column.Image != null)
            {
                System.Drawing.Drawing2D.GraphicsContainer container = graphics.BeginContainer();
                graphics.SetClip(cellBounds);
                graphics.DrawImageUnscaled(column.Image, cellBounds.Location);
                graphics.EndContainer(container);
            }
        }
    }
}
