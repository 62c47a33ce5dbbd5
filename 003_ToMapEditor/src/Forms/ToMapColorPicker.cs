/*
 * Runs one shared colour-picker window that edits the tint of every DrawableSelectable in m_owner.
 * Four sliders with matching text boxes hold alpha, red, green and blue. A hue palette sets the
 * three colour sliders by click or drag, and a vertical trackbar shifts the result toward white or
 * black. Each path ends in ChangeColor, which derives m_color from the sliders and that trackbar,
 * shows it, and writes it into each owner's teinte. Seven swatch panels store and recall colours
 * in m_ColorList, which is loaded from an XML file at construction and written back by the save
 * button.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ToMapEditor.Selectable;
using ToMapEditor;

using ToMapEditor.Tools;
using System.IO;
using System.Xml.Serialization;














using XmlDocument = System.Xml.XmlDocument;
using XmlElement = System.Xml.XmlElement;

using Color = Microsoft.Xna.Framework.Graphics.Color;
using Rectangle = System.Drawing.Rectangle;

using Vector2 = Microsoft.Xna.Framework.Vector2;
using MathHelper = Microsoft.Xna.Framework.MathHelper;

namespace ToMapEditor.Forms
{
    public partial class ToMapColorPicker : Form
    {
        /// <summary>
        /// Backing field for the lazily created picker. The constructor is private, so Instance is
        /// the only way to obtain one.
        /// </summary>
        private static ToMapColorPicker s_instance;



       

        /// <summary>
        /// Creates the form on first access and hands back that same object on every later call, so
        /// its sliders and swatches keep their state between uses.
        /// </summary>
        public static ToMapColorPicker Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new ToMapColorPicker();
                }
                return s_instance;

            }
			
        }
		
		
		
		
		
        /// <summary>
        /// Current output colour, written by ChangeColor after the brightness shift. Memo
        /// right-clicks save its RGB. Memo left-clicks and the Load handler place a colour here
        /// before setColorFromMemo copies it onto the sliders.
        /// </summary>
        public System.Drawing.Color m_color;
        /// <summary>
        /// Swatch slots. Each SaveMemo keeps its colour in a Vector4 laid out as X = alpha, Y =
        /// red, Z = green, W = blue, each 0 to 255, so FromArgb(X, Y, Z, W) rebuilds it.
        /// </summary>
        public List<SaveMemo> m_ColorList;
        /// <summary>
        /// Objects whose teinte is overwritten on every ChangeColor. The Load handler also reads
        /// their teinte to seed the picker.
        /// </summary>
        public List<DrawableSelectable> m_owner;
        public int m_saturation;
        /// <summary>
        /// Brightness shift taken from the vertical trackbar, 0 to 200. At 100 the slider colour is
        /// left as is, higher values blend toward white and lower values toward black.
        /// </summary>
        public int m_colorClamper;



        /// <summary>
        /// Builds the controls, then fills m_ColorList with eight opaque white defaults carrying
        /// ids 0 to 7. It then lets loadConfig replace them from disk and paint the swatches.
        /// loadConfig must come after InitializeComponent because it sets the memo panels' colours.
        /// </summary>
        private ToMapColorPicker()
        {
            InitializeComponent();
            m_ColorList = new List<SaveMemo>();
            
            {
                m_owner = new List<DrawableSelectable>();
                
                
                    
                
            }
            for (int i = 0; i < 8; i++)
            {
                // SaveMemo is a struct, so its fields can be assigned one by one without new, and
                // the list stores a copy of it.
                SaveMemo temp;
                temp.m_id = i;
                temp.m_color = new Microsoft.Xna.Framework.Vector4(255, 255, 255, 255);
                m_ColorList.Add(temp);
            }

            m_saturation = 100;
            m_colorClamper = 100;
            // loadConfig may swap in a whole saved list, so the defaults above only survive when
            // no saved file exists.
            loadConfig();
           
        }


        /// <summary>
        /// Seeds m_color from the owners' tint. With several owners each pass overwrites the
        /// previous one, so the last owner in the list wins. With no owners, m_color keeps its
        /// earlier value. setColorFromMemo then moves that colour onto the sliders and text boxes.
        /// </summary>
        private void ToMapColorPicker_Load(object sender, EventArgs e)
        {
            foreach (DrawableSelectable selectable in m_owner)
            {
                m_color = System.Drawing.Color.FromArgb(selectable.teinte.A,
                    selectable.teinte.R, selectable.teinte.G, selectable.teinte.B);
            }
            setColorFromMemo();
            
        }

        /// <summary>
        /// Derives the output colour from the four sliders and m_colorClamper, shows it in
        /// ColorViewer, copies it to every owner's teinte, and repaints the brightness strip.
        /// Callers must set the sliders first, because nothing here reads the text boxes.
        /// </summary>
        public void ChangeColor()
        {
            float delta0 = (255 - RedSelect.Value) / 25f;
            float delta1 = (255 - GreenSelect.Value) / 25f;
            float delta2 = (255 - BlueSelect.Value) / 25f;
            int alpha = AlphaSelect.Value;

            int red = (int)MathHelper.Clamp(RedSelect.Value + delta0* (100- m_saturation) / 4f, 0 , m_colorClamper);
            int green = (int)MathHelper.Clamp(GreenSelect.Value + delta1* (100 - m_saturation) / 4f, 0, m_colorClamper);
            int blue = (int)MathHelper.Clamp(BlueSelect.Value + delta2* (100 - m_saturation) / 4f, 0, m_colorClamper);
            // From here the channels start as the raw slider values, which is the result whenever
            // m_colorClamper is exactly 100.
            red = RedSelect.Value;
            green = GreenSelect.Value;
            blue = BlueSelect.Value;

            // Above 100 each channel moves linearly toward 255. The gap 255 - slider is cut into
            // 25 steps, and (200 - clamper) / 4 of them remain. For red 55 at clamper 150: step 8,
            // 8 * 50 / 4 = 100, so red = 155, halfway to white. At 200 the channel reaches 255.
            if(m_colorClamper > 100)
            {
                 delta0 = (255 - RedSelect.Value) / 25f;
                 delta1 = (255 - GreenSelect.Value) / 25f;
                 delta2 = (255 - BlueSelect.Value) / 25f;
                
                 red = (int)(255- delta0* (200 - m_colorClamper) / 4f);
                 green = (int)(255- delta1* (200 - m_colorClamper) / 4f);
                 blue = (int)(255 - delta2* (200 - m_colorClamper) / 4f);
            }
            // Below 100 each channel moves toward 0 in the same way. For red 200 at clamper 50:
            // step 8, 8 * 50 / 4 = 100, so red = 100. At clamper 0 the channel reaches 0.
            if (m_colorClamper < 100)
            {
                delta0 = (RedSelect.Value) / 25f;
                delta1 = (GreenSelect.Value) / 25f;
                delta2 = (BlueSelect.Value) / 25f;

                red = (int)(RedSelect.Value- delta0 * (100 - m_colorClamper) / 4f);
                green = (int)(GreenSelect.Value- delta1 * (100 - m_colorClamper) / 4f);
                blue = (int)(BlueSelect.Value- delta2 * (100 - m_colorClamper) / 4f);
            }
            // Alpha skips the brightness shift and comes straight from its slider.
            m_color = ColorViewer.BackColor = System.Drawing.Color.FromArgb(alpha, red, green, blue);
            foreach(DrawableSelectable selectable0 in m_owner)
            {
                // Owners use the XNA Color type, whose constructor takes R, G, B, A, so the
                // channels are reordered from the ARGB value.
                selectable0.teinte = new Color(m_color.R, m_color.G, m_color.B, m_color.A);
            }

            // The strip beside the trackbar is drawn from the slider values, so it has to repaint
            // after any change.
            panel9.Invalidate();
        }


        /// <summary>
        /// Each slider handler mirrors its value into the matching text box before recomputing.
        /// Scroll fires only on user moves, so code that sets Value elsewhere updates the boxes
        /// itself.
        /// </summary>
        private void RedSelect_Scroll(object sender, EventArgs e)
        {
            RedTextBox.Text = RedSelect.Value.ToString();
            ChangeColor();
        }

        private void GreenSelect_Scroll(object sender, EventArgs e)
        {
            GreenTextBox.Text = GreenSelect.Value.ToString();
            ChangeColor();
        }

        private void BlueSelect_Scroll(object sender, EventArgs e)
        {
            BlueTextBox.Text = BlueSelect.Value.ToString();
            ChangeColor();
        }

        private void AlphaSelect_Scroll(object sender, EventArgs e)
        {
            AlphaTextBox.Text = AlphaSelect.Value.ToString();
            ChangeColor();
        }

        /// <summary>
        /// The dialog result comes from the button's own DialogResult setting, and the owners
        /// already hold the current colour because ChangeColor writes it on every change.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Hides the window, keeping the shared instance and its state for the next use. The Cancel
        /// result comes from the button's DialogResult setting.
        /// </summary>
        private void Cancel_Click(object sender, EventArgs e)
        {

            this.Hide();

        }

        /// <summary>
        /// Paints the hue palette as six bands, each about a sixth of the clip width, with 25 rows
        /// 10 pixels tall. Within a band a horizontal gradient runs between two neighbouring hues:
        /// red to yellow, yellow to green, green to cyan, cyan to blue, blue to magenta, magenta to
        /// red. Each row lowers the lit channels by 10, so row 0 uses 255 and row 24 uses 15.
        /// panel3_MouseClick recomputes these same colours from the mouse position, so any change
        /// here must be mirrored there.
        /// </summary>
        private void panel3_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rectangle = new Rectangle(e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width / 6, e.ClipRectangle.Height);



            Brush brush = new LinearGradientBrush(rectangle, System.Drawing.Color.Yellow, System.Drawing.Color.Green, 0f, false);

            for (int i = 0; i < 25; i++)
            {
                System.Drawing.Color color1 = System.Drawing.Color.Red;
                System.Drawing.Color color2 = System.Drawing.Color.Yellow;
                color1 = System.Drawing.Color.FromArgb(255, 255 - 10 * i, 0, 0);
                color2 = System.Drawing.Color.FromArgb(255, 255 - 10 * i, 255 - 10 * i, 0);
                brush = new LinearGradientBrush(rectangle, color1, color2, 0, false);
                Rectangle rectangle1 = new Rectangle(rectangle.X, rectangle.Y + i * 10, rectangle.Width, 10);
                e.Graphics.FillRectangle(brush, rectangle1);
            }
            // Each later band is one pixel narrower than a sixth and starts one more pixel to the
            // left, so the bands abut. When the whole 162-pixel panel repaints they span 0-27,
            // 27-53, 53-79, 79-105, 105-131 and 131-157, and the last few pixels show the panel's
            // white background.
            rectangle = new Rectangle(e.ClipRectangle.X + e.ClipRectangle.Width / 6, e.ClipRectangle.Y, e.ClipRectangle.Width / 6 - 1, e.ClipRectangle.Height);

            for (int i = 0; i < 25; i++)
            {
                System.Drawing.Color color1 = System.Drawing.Color.Red;
                System.Drawing.Color color2 = System.Drawing.Color.Yellow;
                color1 = System.Drawing.Color.FromArgb(255, 255 - 10 * i, 255 - 10 * i, 0);
                color2 = System.Drawing.Color.FromArgb(255, 0, 255 - 10 * i, 0);
                brush = new LinearGradientBrush(rectangle, color1, color2, 0, false);
                Rectangle rectangle1 = new Rectangle(rectangle.X, rectangle.Y + i * 10, rectangle.Width, 10);
                e.Graphics.FillRectangle(brush, rectangle1);
            }
            rectangle = new Rectangle(e.ClipRectangle.X + 2 * e.ClipRectangle.Width / 6 - 1, e.ClipRectangle.Y, e.ClipRectangle.Width / 6 - 1, e.ClipRectangle.Height);

            for (int i = 0; i < 25; i++)
            {
                System.Drawing.Color color1 = System.Drawing.Color.Green;
                System.Drawing.Color color2 = System.Drawing.Color.Aquamarine;
                color1 = System.Drawing.Color.FromArgb(255, 0, 255 - 10 * i, 0);
                color2 = System.Drawing.Color.FromArgb(255, 0, 255 - 10 * i, 255 - 10 * i);
                brush = new LinearGradientBrush(rectangle, color1, color2, 0, false);
                Rectangle rectangle1 = new Rectangle(rectangle.X, rectangle.Y + i * 10, rectangle.Width, 10);
                e.Graphics.FillRectangle(brush, rectangle1);
            }
            rectangle = new Rectangle(e.ClipRectangle.X + 3 * e.ClipRectangle.Width / 6 - 2, e.ClipRectangle.Y, e.ClipRectangle.Width / 6 - 1, e.ClipRectangle.Height);


            for (int i = 0; i < 25; i++)
            {
                System.Drawing.Color color1 = System.Drawing.Color.Aquamarine;
                System.Drawing.Color color2 = System.Drawing.Color.Blue;
                color1 = System.Drawing.Color.FromArgb(255, 0, 255 - 10 * i, 255 - 10 * i);
                color2 = System.Drawing.Color.FromArgb(255, 0, 0, 255 - 10 * i);
                brush = new LinearGradientBrush(rectangle, color1, color2, 0, false);
                Rectangle rectangle1 = new Rectangle(rectangle.X, rectangle.Y + i * 10, rectangle.Width, 10);
                e.Graphics.FillRectangle(brush, rectangle1);
            }
            rectangle = new Rectangle(e.ClipRectangle.X + 4 * e.ClipRectangle.Width / 6 - 3, e.ClipRectangle.Y, e.ClipRectangle.Width / 6 - 1, e.ClipRectangle.Height);


            for (int i = 0; i < 25; i++)
            {
                System.Drawing.Color color1 = System.Drawing.Color.Blue;
                System.Drawing.Color color2 = System.Drawing.Color.Magenta;
                color1 = System.Drawing.Color.FromArgb(255, 0, 0, 255 - 10 * i);
                color2 = System.Drawing.Color.FromArgb(255, 255 - 10 * i, 0, 255 - 10 * i);
                brush = new LinearGradientBrush(rectangle, color1, color2, 0, false);
                Rectangle rectangle1 = new Rectangle(rectangle.X, rectangle.Y + i * 10, rectangle.Width, 10);
                e.Graphics.FillRectangle(brush, rectangle1);
            }
            rectangle = new Rectangle(e.ClipRectangle.X + 5 * e.ClipRectangle.Width / 6 - 4, e.ClipRectangle.Y, e.ClipRectangle.Width / 6 - 1, e.ClipRectangle.Height);
            for (int i = 0; i < 25; i++)
            {
                System.Drawing.Color color1 = System.Drawing.Color.Blue;
                System.Drawing.Color color2 = System.Drawing.Color.Magenta;
                color1 = System.Drawing.Color.FromArgb(255, 255 - 10 * i, 0, 255 - 10 * i);
                color2 = System.Drawing.Color.FromArgb(255, 255 - 10 * i, 0, 0);
                brush = new LinearGradientBrush(rectangle, color1, color2, 0, false);
                Rectangle rectangle1 = new Rectangle(rectangle.X, rectangle.Y + i * 10, rectangle.Width, 10);
                e.Graphics.FillRectangle(brush, rectangle1);
            }
        }

        /// <summary>
        /// Handles both clicks and mouse moves, so dragging with only the left button held keeps
        /// picking. It first resets the brightness trackbar to a neutral 100. It then maps the
        /// point back onto the palette from panel3_Paint and blends the two band-end colours into
        /// the red, green and blue sliders. Alpha is left untouched.
        /// </summary>
        private void panel3_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            if (e.X < 0 || e.Y < 0 || e.X > 162 || e.Y > 250)
                return;
            trackBar2.Value = 100;
            m_colorClamper = 100;
            Vector2 position = new Vector2(e.X, e.Y);
            int bandSize = 26; // each band in the palette is 26 pixels wide
            // Bands are taken as 26 pixels: x 0-25 is band 0, 26-51 is band 1, and so on. Any x
            // from 156 to 162 gives 6, which matches no case, so both ends stay white and the pick
            // is white, like the background there.
            int bandCursor = (int)(position.X / bandSize);
            // Row index 0 to 25. At y = 250 it gives 25, so the channels drop to 255 - 250 = 5.
            int verticalCursor = (int)(position.Y / 10);
            // color[0] and color[1] will be the colors at the ends of the selected palette band
            System.Drawing.Color color0 = System.Drawing.Color.White;
            System.Drawing.Color color1 = System.Drawing.Color.White;
            // color0 is each band's left-edge colour and color1 its right-edge colour, the same
            // pairs panel3_Paint draws. For example, band 0 runs from red at its left to yellow at
            // its right.
            switch (bandCursor)
            {
                case 0: // Yellow to Red
                    color0 = System.Drawing.Color.FromArgb(255, 255 - 10 * verticalCursor, 0, 0);
                    color1 = System.Drawing.Color.FromArgb(255, 255 - 10 * verticalCursor, 255 - 10 * verticalCursor, 0);
                    break;
                case 1: // Green to Yellow
                    color0 = System.Drawing.Color.FromArgb(255, 255 - 10 * verticalCursor, 255 - 10 * verticalCursor, 0);
                    color1 = System.Drawing.Color.FromArgb(255, 0, 255 - 10 * verticalCursor, 0);
                    break;
                case 2: // Cyan to Green
                    color0 = System.Drawing.Color.FromArgb(255, 0, 255 - 10 * verticalCursor, 0);
                    color1 = System.Drawing.Color.FromArgb(255, 0, 255 - 10 * verticalCursor, 255 - 10 * verticalCursor);
                    break;
                case 3: // Blue to Cyan
                    color0 = System.Drawing.Color.FromArgb(255, 0, 255 - 10 * verticalCursor, 255 - 10 * verticalCursor);
                    color1 = System.Drawing.Color.FromArgb(255, 0, 0, 255 - 10 * verticalCursor);
                    break;
                case 4: // Magenta to Blue
                    color0 = System.Drawing.Color.FromArgb(255, 0, 0, 255 - 10 * verticalCursor);
                    color1 = System.Drawing.Color.FromArgb(255, 255 - 10 * verticalCursor, 0, 255 - 10 * verticalCursor);
                    break;
                case 5: // Red to Magenta
                    color0 = System.Drawing.Color.FromArgb(255, 255 - 10 * verticalCursor, 0, 255 - 10 * verticalCursor);
                    color1 = System.Drawing.Color.FromArgb(255, 255 - 10 * verticalCursor, 0, 0);
                    break;
            }
            // Fraction across the band, 0 at the left edge where color0 applies. Example x = 39, y
            // = 20: band 1, row 2, color0 = (235, 235, 0), color1 = (0, 235, 0), fraction 13 / 26
            // = 0.5. That gives red 117 after truncation, green 235 and blue 0.
            float toolbarPosition = (position.X - bandSize * bandCursor) / bandSize;
            // Each result is a weighted mean of two channels in 0 to 255, with weights summing to
            // one, so it stays within the slider range. Setting Value raises no Scroll, hence the
            // explicit text updates below.
            RedSelect.Value = (int)(color1.R * toolbarPosition + color0.R * (1 - toolbarPosition));
            GreenSelect.Value = (int)(color1.G * toolbarPosition + color0.G * (1 - toolbarPosition));
            BlueSelect.Value = (int)(color1.B * toolbarPosition + color0.B * (1 - toolbarPosition));
            RedTextBox.Text = RedSelect.Value.ToString();
            GreenTextBox.Text = GreenSelect.Value.ToString();
            BlueTextBox.Text = BlueSelect.Value.ToString();
            ColorViewer.BackColor = System.Drawing.Color.FromArgb(AlphaSelect.Value, RedSelect.Value, GreenSelect.Value, BlueSelect.Value);
            // ChangeColor recomputes ColorViewer from the sliders, with the trackbar now neutral,
            // and pushes the pick to the owners.
            ChangeColor();
        }

        /// <summary>
        /// Hides the form whenever a close is requested.
        /// </summary>
        private void ToMapColorPicker_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// A right click stores the current colour in slot 0 and repaints the swatch. A left click
        /// recalls slot 0 into m_color and the sliders. The slot is copied out, changed and written
        /// back because the list indexer returns a copy of the struct. The stored RGB comes from
        /// m_color, so it includes any brightness shift, while alpha comes from its slider.
        /// </summary>
        private void memo0_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                SaveMemo mem = m_ColorList[0];
                mem.m_color = new Microsoft.Xna.Framework.Vector4(AlphaSelect.Value, m_color.R, m_color.G, m_color.B);
                m_ColorList[0] = mem;
                memo0.BackColor = System.Drawing.Color.FromArgb(AlphaSelect.Value, (int)m_color.R, (int)m_color.G, (int)m_color.B);
            }
            if(e.Button == MouseButtons.Left)
            {
                m_color = System.Drawing.Color.FromArgb((int)m_ColorList[0].m_color.X, (int)m_ColorList[0].m_color.Y, (int)m_ColorList[0].m_color.Z, (int)m_ColorList[0].m_color.W);
                setColorFromMemo();
            }
        }



        /// <summary>
        /// Copies m_color onto the four sliders and text boxes, then recomputes. It resets the
        /// trackbar and m_colorClamper to 100 first, so ChangeColor reproduces m_color exactly
        /// instead of shifting it again. The channels are bytes, so the sliders' 0 to 255 range
        /// always accepts them.
        /// </summary>
        public void setColorFromMemo()
        {
            trackBar2.Value = 100;
            m_colorClamper = 100;
            RedSelect.Value = m_color.R;
            GreenSelect.Value = m_color.G;
            BlueSelect.Value = m_color.B;
            AlphaSelect.Value = m_color.A;
            int r = m_color.R;
            RedTextBox.Text = r.ToString();
            int g = m_color.G;
            GreenTextBox.Text = g.ToString();
            int b = m_color.B;
            BlueTextBox.Text = b.ToString();
            int a = m_color.A;
            AlphaTextBox.Text = a.ToString();
            ChangeColor();
        }

        /// <summary>
        /// Same store and recall as memo0_MouseClick, for slot 1 and swatch memo1.
        /// </summary>
        private void memo1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                SaveMemo mem = m_ColorList[1];
                mem.m_color = new Microsoft.Xna.Framework.Vector4(AlphaSelect.Value, m_color.R, m_color.G, m_color.B);
                m_ColorList[1] = mem;
                memo1.BackColor = System.Drawing.Color.FromArgb(AlphaSelect.Value, (int)m_color.R, (int)m_color.G, (int)m_color.B);
            }
            if (e.Button == MouseButtons.Left)
            {
                m_color = System.Drawing.Color.FromArgb((int)m_ColorList[1].m_color.X, (int)m_ColorList[1].m_color.Y, (int)m_ColorList[1].m_color.Z, (int)m_ColorList[1].m_color.W);
                setColorFromMemo();
            }
        }

        /// <summary>
        /// Same store and recall as memo0_MouseClick, for slot 2 and swatch memo2.
        /// </summary>
        private void memo2_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                SaveMemo mem = m_ColorList[2];
                mem.m_color = new Microsoft.Xna.Framework.Vector4(AlphaSelect.Value, m_color.R, m_color.G, m_color.B);
                m_ColorList[2] = mem;
                memo2.BackColor = System.Drawing.Color.FromArgb(AlphaSelect.Value, (int)m_color.R, (int)m_color.G, (int)m_color.B);
            }
            if (e.Button == MouseButtons.Left)
            {
                m_color = System.Drawing.Color.FromArgb((int)m_ColorList[2].m_color.X, (int)m_ColorList[2].m_color.Y, (int)m_ColorList[2].m_color.Z, (int)m_ColorList[2].m_color.W);
                setColorFromMemo();
            }
        }

        private void memo3_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Same store and recall as memo0_MouseClick, for slot 4 and swatch memo4.
        /// </summary>
        private void memo4_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                SaveMemo mem = m_ColorList[4];
                mem.m_color = new Microsoft.Xna.Framework.Vector4(AlphaSelect.Value, m_color.R, m_color.G, m_color.B);
                m_ColorList[4] = mem;
                memo4.BackColor = System.Drawing.Color.FromArgb(AlphaSelect.Value, (int)m_color.R, (int)m_color.G, (int)m_color.B);
            }
            if (e.Button == MouseButtons.Left)
            {
                m_color = System.Drawing.Color.FromArgb((int)m_ColorList[4].m_color.X, (int)m_ColorList[4].m_color.Y, (int)m_ColorList[4].m_color.Z, (int)m_ColorList[4].m_color.W);
                setColorFromMemo();
            }
        }

        private void memo4_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Same store and recall as memo0_MouseClick, for slot 5 and swatch memo5.
        /// </summary>
        private void memo5_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                SaveMemo mem = m_ColorList[5];
                mem.m_color = new Microsoft.Xna.Framework.Vector4(AlphaSelect.Value, m_color.R, m_color.G, m_color.B);
                m_ColorList[5] = mem;
                memo5.BackColor = System.Drawing.Color.FromArgb(AlphaSelect.Value, (int)m_color.R, (int)m_color.G, (int)m_color.B);
            }
            if (e.Button == MouseButtons.Left)
            {
                m_color = System.Drawing.Color.FromArgb((int)m_ColorList[5].m_color.X, (int)m_ColorList[5].m_color.Y, (int)m_ColorList[5].m_color.Z, (int)m_ColorList[5].m_color.W);
                setColorFromMemo();
            }
        }

        /// <summary>
        /// Same store and recall as memo0_MouseClick, for slot 6 and swatch memo6.
        /// </summary>
        private void memo6_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                SaveMemo mem = m_ColorList[6];
                mem.m_color = new Microsoft.Xna.Framework.Vector4(AlphaSelect.Value, m_color.R, m_color.G, m_color.B);
                m_ColorList[6] = mem;
                memo6.BackColor = System.Drawing.Color.FromArgb(AlphaSelect.Value, (int)m_color.R, (int)m_color.G, (int)m_color.B);
            }
            if (e.Button == MouseButtons.Left)
            {
                m_color = System.Drawing.Color.FromArgb((int)m_ColorList[6].m_color.X, (int)m_ColorList[6].m_color.Y, (int)m_ColorList[6].m_color.Z, (int)m_ColorList[6].m_color.W);
                setColorFromMemo();
            }
        }

        /// <summary>
        /// Same store and recall as memo0_MouseClick, for slot 3 and swatch memo3.
        /// </summary>
        private void memo3_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                SaveMemo mem = m_ColorList[3];
                mem.m_color = new Microsoft.Xna.Framework.Vector4(AlphaSelect.Value, m_color.R, m_color.G, m_color.B);
                m_ColorList[3] = mem;
                memo3.BackColor = System.Drawing.Color.FromArgb(AlphaSelect.Value, (int)m_color.R, (int)m_color.G, (int)m_color.B);
            }
            if (e.Button == MouseButtons.Left)
            {
                m_color = System.Drawing.Color.FromArgb((int)m_ColorList[3].m_color.X, (int)m_ColorList[3].m_color.Y, (int)m_ColorList[3].m_color.Z, (int)m_ColorList[3].m_color.W);
                setColorFromMemo();
            }
        }

        /// <summary>
        /// Writes the whole of m_ColorList to the same file that loadConfig reads. The button's
        /// DialogResult is OK, so it also closes the dialog the way the Ok button does.
        /// </summary>
        private void okAndSave_Click(object sender, EventArgs e)
        {
            string path = PathManager.GetAppPath("userConfig\\unserconfig.xml");
            XmlSerializable.SaveToFile(m_ColorList, path);
        }

        /// <summary>
        /// Replaces the default slots with the saved list when the file exists, then paints
        /// swatches memo0 to memo6 from slots 0 to 6. This overrides the swatch colours set in the
        /// designer. With no file the defaults stay, so every swatch shows opaque white.
        /// </summary>
        private void loadConfig()
        {
            string path = PathManager.GetAppPath("userConfig\\unserconfig.xml");
            
            if (File.Exists(path) == true)
            {
                m_ColorList = XmlSerializable.LoadFromFile<List<SaveMemo>>(path);
            }
            memo0.BackColor = System.Drawing.Color.FromArgb((int)m_ColorList[0].m_color.X, (int)m_ColorList[0].m_color.Y, (int)m_ColorList[0].m_color.Z, (int)m_ColorList[0].m_color.W);
            memo1.BackColor = System.Drawing.Color.FromArgb((int)m_ColorList[1].m_color.X, (int)m_ColorList[1].m_color.Y, (int)m_ColorList[1].m_color.Z, (int)m_ColorList[1].m_color.W);
            memo2.BackColor = System.Drawing.Color.FromArgb((int)m_ColorList[2].m_color.X, (int)m_ColorList[2].m_color.Y, (int)m_ColorList[2].m_color.Z, (int)m_ColorList[2].m_color.W);
            memo3.BackColor = System.Drawing.Color.FromArgb((int)m_ColorList[3].m_color.X, (int)m_ColorList[3].m_color.Y, (int)m_ColorList[3].m_color.Z, (int)m_ColorList[3].m_color.W);
            memo4.BackColor = System.Drawing.Color.FromArgb((int)m_ColorList[4].m_color.X, (int)m_ColorList[4].m_color.Y, (int)m_ColorList[4].m_color.Z, (int)m_ColorList[4].m_color.W);
            memo5.BackColor = System.Drawing.Color.FromArgb((int)m_ColorList[5].m_color.X, (int)m_ColorList[5].m_color.Y, (int)m_ColorList[5].m_color.Z, (int)m_ColorList[5].m_color.W);
            memo6.BackColor = System.Drawing.Color.FromArgb((int)m_ColorList[6].m_color.X, (int)m_ColorList[6].m_color.Y, (int)m_ColorList[6].m_color.Z, (int)m_ColorList[6].m_color.W);
            
            
        }

        /// <summary>
        /// Leaving the box is allowed only when its text already equals the slider. A differing
        /// number is clamped onto the slider and back into the box, and this validation is
        /// cancelled, keeping focus; leaving again then succeeds. Non-numeric text is replaced by
        /// the slider value and cancelled once.
        /// </summary>
        private void RedTextBox_Validating(object sender, CancelEventArgs e)
        {
            bool isDecimal = false;
            int v = RedSelect.Value;
            if (Int32.TryParse(RedTextBox.Text, out v))
            {
                // The match is tested before clamping. So 300 fails it, is pulled down to 255, and
                // keeps focus once, after which the box reads 255 and passes.
                if (RedSelect.Value == v)
                {
                    isDecimal = true;
                }
                RedSelect.Value = (int)MathHelper.Clamp(v, 0, 255);
                RedTextBox.Text = RedSelect.Value.ToString();
            }
            else
            {
                RedTextBox.Text = RedSelect.Value.ToString();
            }
            // Runs on every validation, even when nothing changed, so the owners' teinte is
            // rewritten each time focus tries to leave the box.
            ChangeColor();
            this.Focus();
            if (!isDecimal)
                e.Cancel = true;
        }

        /// <summary>
        /// Same rule as RedTextBox_Validating, applied to green. A typed 300 becomes 255 and keeps
        /// focus once, and a value matching the slider lets focus go.
        /// </summary>
        private void GreenTextBox_Validating(object sender, CancelEventArgs e)
        {
            bool isDecimal = false;
            int v = GreenSelect.Value;
            if (Int32.TryParse(GreenTextBox.Text, out v))
            {
                if (GreenSelect.Value == v)
                {
                    isDecimal = true;
                }
                GreenSelect.Value = (int)MathHelper.Clamp(v, 0, 255);
                GreenTextBox.Text = GreenSelect.Value.ToString();
            }
            else
            {
                GreenTextBox.Text = GreenSelect.Value.ToString();
            }
            ChangeColor();
            this.Focus();
            if (!isDecimal)
                e.Cancel = true;
        }

        /// <summary>
        /// Same rule as RedTextBox_Validating, applied to blue. Text that is not a number is
        /// replaced by the slider value and focus stays once.
        /// </summary>
        private void BlueTextBox_Validating(object sender, CancelEventArgs e)
        {
            bool isDecimal = false;
            int v = BlueSelect.Value;
            if (Int32.TryParse(BlueTextBox.Text, out v))
            {
                if (BlueSelect.Value == v)
                {
                    isDecimal = true;
                }
                BlueSelect.Value = (int)MathHelper.Clamp(v, 0, 255);
                BlueTextBox.Text = BlueSelect.Value.ToString();
            }
            else
            {
                BlueTextBox.Text = BlueSelect.Value.ToString();
            }
            ChangeColor();
            this.Focus();
            if (!isDecimal)
                e.Cancel = true;
        }

        /// <summary>
        /// Same rule as RedTextBox_Validating, applied to alpha. ChangeColor then applies the
        /// accepted alpha directly, with no brightness shift.
        /// </summary>
        private void AlphaTextBox_Validating(object sender, CancelEventArgs e)
        {
            bool isDecimal = false;
            int v = AlphaSelect.Value;
            if (Int32.TryParse(AlphaTextBox.Text, out v))
            {
                if (AlphaSelect.Value == v)
                {
                    isDecimal = true;
                }
                AlphaSelect.Value = (int)MathHelper.Clamp(v, 0, 255);
                AlphaTextBox.Text = AlphaSelect.Value.ToString();
            }
            else
            {
                AlphaTextBox.Text = AlphaSelect.Value.ToString();
            }
            ChangeColor();
            this.Focus();
            if (!isDecimal)
                e.Cancel = true;
        }

        /// <summary>
        /// Draws the brightness preview beside the vertical trackbar as 50 rows of 5 pixels. The
        /// top 25 rows step from white toward the slider colour, and the 25 rows from y 125 step
        /// from the slider colour toward black. It uses the same 1/25 steps as ChangeColor, so the
        /// top row matches m_colorClamper 200, the middle matches 100, and the bottom approaches 0.
        /// </summary>
        private void panel9_Paint(object sender, PaintEventArgs e)
        {
            Brush brush;
            Rectangle rectangle = new Rectangle(e.ClipRectangle.X, e.ClipRectangle.Y, e.ClipRectangle.Width, e.ClipRectangle.Height);



            

            for (int i = 0; i < 25; i++)
            {
                System.Drawing.Color color0 = System.Drawing.Color.Magenta;
                // Per-row step for the top half. For red 55 it is 8, so row 10 shows 255 - 80 =
                // 175.
                float redProp = (255 - RedSelect.Value) / 25f;
                float greenProp = (255 - GreenSelect.Value) / 25f;
                float blueProp = (255 - BlueSelect.Value) / 25f;


                color0 = System.Drawing.Color.FromArgb(255, (int)(255 - redProp * i), (int)(255 - greenProp * i), (int)(255 - blueProp * i));








                // Both gradient ends are the same colour, so each row fills solid.
                brush = new LinearGradientBrush(rectangle, color0, color0, 0, false);
                Rectangle rectangle1 = new Rectangle(rectangle.X, rectangle.Y + i * 5, rectangle.Width, 5);
                e.Graphics.FillRectangle(brush, rectangle1);
            }
            for (int i = 0; i < 25; i++)
            {
                System.Drawing.Color color0 = System.Drawing.Color.Magenta;
                float redProp = (RedSelect.Value) / 25f;
                float greenProp = (GreenSelect.Value) / 25f;
                float blueProp = (BlueSelect.Value) / 25f;


                // The bottom half removes one twenty-fifth of each slider value per row. For red
                // 200 the step is 8, so row 10 shows 120.
                color0 = System.Drawing.Color.FromArgb(255, (int)(RedSelect.Value - redProp * i), (int)(GreenSelect.Value - greenProp * i), (int)(BlueSelect.Value - blueProp * i));



                brush = new LinearGradientBrush(rectangle, color0, color0, 0, false);
                Rectangle rectangle1 = new Rectangle(rectangle.X, rectangle.Y + i * 5 + 125, rectangle.Width, 5);
                e.Graphics.FillRectangle(brush, rectangle1);
            }

        }

        /// <summary>
        /// Stores the trackbar position, 0 to 200 with 100 neutral, as the brightness shift and
        /// recomputes the output colour.
        /// </summary>
        private void trackBar2_Scroll(object sender, EventArgs e)
        {
            m_colorClamper = trackBar2.Value;
            panel9.Invalidate();
            ChangeColor();
        }

        private void RedTextBox_TextChanged(object sender, EventArgs e)
        {

        }

        private void GreenTextBox_TextChanged(object sender, EventArgs e)
        {

        }
    }
}
