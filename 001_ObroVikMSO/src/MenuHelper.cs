/*
 * Measures and paints an owner-drawn Windows Forms menu item, using the Graphics and the optional
 * image list that the caller supplies. CalcHeight and CalcWidth answer the measure requests.
 * DrawBackground, then DrawSeperator or DrawMenu, paint the item. Width and drawn text both come
 * from GetText, so the shortcut suffix is measured and painted the same way. Every item keeps a
 * fixed left column for its image.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ObroVik.MSO
{
    /// <summary>Measures and draws an owner-drawn menu item: an image column, then the item's text and shortcut.</summary>
    internal class MenuHelper
    {
        /// <summary>
        /// Pixel width of the left image column; the text and separator lines start to its right.
        /// </summary>
        private const int ImageColumn = 24;
        private readonly MenuItem menuItem;
        private readonly Graphics graphics;
        private readonly ImageList images;

        public MenuHelper(MenuItem menuItem, Graphics graphics, ImageList images)
        {
            this.menuItem = menuItem;
            this.graphics = graphics;
            this.images = images;
        }

        public bool IsSeperator()
        {
            return menuItem.Text == "-";
        }

        public int CalcHeight()
        {
            // Separators are 5 pixels tall. Other items take the larger of the menu font height
            // and the image height (16 when there is no list), plus 6: a 15-pixel font with
            // 16-pixel images gives 22.
            return IsSeperator() ? 5 : System.Math.Max(SystemInformation.MenuFont.Height, images == null ? 16 : images.ImageSize.Height) + 6;
        }

        public int CalcWidth()
        {
            // The 24-pixel image column, plus the measured text with its shortcut, plus 16 pixels
            // of padding.
            return ImageColumn + (int)graphics.MeasureString(GetText(), SystemInformation.MenuFont).Width + 16;
        }

        public void DrawBackground(Rectangle bounds, bool selected)
        {
            // Disabled items keep the plain menu background even when selected.
            graphics.FillRectangle(selected && menuItem.Enabled ? SystemBrushes.Highlight : SystemBrushes.Menu, bounds);
        }

        public void DrawSeperator(Rectangle bounds)
        {
            int y = bounds.Top + bounds.Height / 2;
            graphics.DrawLine(SystemPens.ControlDark, bounds.Left + ImageColumn, y, bounds.Right, y);
        }

        /// <summary>Draws the item's image (imageIndex in the image list, -1 for none) and its text.</summary>
        public void DrawMenu(Rectangle bounds, bool selected, int imageIndex)
        {
            if (images != null && imageIndex >= 0 && imageIndex < images.Images.Count)
            {
                Image image = images.Images[imageIndex];
                // Centers the image in the 24-pixel column, so a 16-pixel image sits 4 pixels in.
                Point location = new Point(bounds.Left + (ImageColumn - image.Width) / 2, bounds.Top + (bounds.Height - image.Height) / 2);
                if (menuItem.Enabled)
                    graphics.DrawImage(image, location);
                else
                    ControlPaint.DrawImageDisabled(graphics, image, location.X, location.Y, SystemColors.Menu);
            }
            Color color = !menuItem.Enabled ? SystemColors.GrayText : selected ? SystemColors.HighlightText : SystemColors.MenuText;
            Rectangle text = new Rectangle(bounds.Left + ImageColumn, bounds.Top, bounds.Width - ImageColumn, bounds.Height);
            TextRenderer.DrawText(graphics, GetText(), SystemInformation.MenuFont, text, color, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }

        private string GetText()
        {
            // The shortcut follows after four spaces, named by the Keys enum's ToString.
            return menuItem.Shortcut == Shortcut.None ? menuItem.Text : menuItem.Text + "    " + TypeDescriptorText(menuItem.Shortcut);
        }

        private static string TypeDescriptorText(Shortcut shortcut)
        {
            return ((Keys)shortcut).ToString();
        }
    }
}
