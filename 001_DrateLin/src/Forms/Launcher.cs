/*
 * A save-slot picker. On construction and after each deletion, it loads the three slot configs and
 * shows each slot's start level. A play button stores the slot number in the static m_slot and
 * hides the form. Closing the window clears m_startGame and exits the application. Remove buttons
 * delete a slot's files after confirmation and then refresh the display.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using ToMapEditor.Tools;

namespace DrateLin.Forms
{
    public partial class Launcher : Form
    {
        /// <summary>
        /// Static, so the chosen slot (1 to 3) stays readable after the form is hidden.
        /// </summary>
        internal static int m_slot;
        /// <summary>
        /// Stays true when a play button only hides the form, because Hide does not raise
        /// FormClosed.
        /// </summary>
        public bool m_startGame = true;

        List<GameConfig> m_configFiles = new List<GameConfig>();

        public Launcher()
        {
            InitializeComponent();
            rewriteButtons();
        }

        private void rewriteButtons()
        {
            m_configFiles.Clear();
            // Slots are numbered 1 to 3 on disk but stored at list indexes 0 to 2.
            for (int i = 1; i < 4; i++)
            {
                m_configFiles.Add(XmlSerializable.LoadFromFile<GameConfig>(PathManager.GetAppPath("Content\\Config\\slot" + i + "\\Config.xml")));
            }

            // A start level of 1 is shown as "-". Only slot 1 also writes its level into lblsave1.
            if (m_configFiles[0].StartLevel != 1)
            {
                lblsave1.Text = m_configFiles[0].StartLevel+"";
                save1Lvl.Text = m_configFiles[0].StartLevel+"";
            }
            else
            {
                save1Lvl.Text = "-";
            }

            if (m_configFiles[1].StartLevel != 1)
            {
                save2Lvl.Text = m_configFiles[1].StartLevel + "";
            }
            else
            {
                save2Lvl.Text = "-";
            }

            if (m_configFiles[2].StartLevel != 1)
            {
                save3Lvl.Text = m_configFiles[2].StartLevel + "";
            }
            else
            {
                save3Lvl.Text = "-";
            }
        }

        private void save1Play_Click(object sender, EventArgs e)
        {
            m_slot = 1;
            playSelected();
        }

        private void save2Play_Click(object sender, EventArgs e)
        {
            m_slot = 2;
            playSelected();
        }

        private void save3Play_Click(object sender, EventArgs e)
        {
            m_slot = 3;
            playSelected();
        }

        private void playSelected()
        {
            // Hiding rather than closing keeps m_startGame true, because Launcher_FormClosed is
            // not reached.
            Hide();
        }

        private void Launcher_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_startGame = false;
            Application.Exit();
        }

        private void Launcher_Load(object sender, EventArgs e)
        {
        }

        private void save1Remove_Click(object sender, EventArgs e)
        {
            removeSave(1);
        }

        private void save2Remove_Click(object sender, EventArgs e)
        {
            removeSave(2);
        }

        private void save3Remove_Click(object sender, EventArgs e)
        {
            removeSave(3);
        }

        private void removeSave(int saveID)
        {
            DialogResult res = MessageBox.Show("Do you really want to remove this save?", "WARNING", MessageBoxButtons.OKCancel);
            // The directory check guards File.Delete, which throws when the folder is missing but
            // not when only a file is absent.
            if (res == DialogResult.OK && Directory.Exists(PathManager.GetAppPath("Content\\Config\\slot" + saveID + "\\")))
            {
                File.Delete(PathManager.GetAppPath("Content\\Config\\slot" + saveID + "\\Config.xml"));
                File.Delete(PathManager.GetAppPath("Content\\Config\\slot" + saveID + "\\MappingConfig.xml"));
                File.Delete(PathManager.GetAppPath("Content\\Config\\slot" + saveID + "\\saveFile.dat"));
                
                // Reloads the configs so the slot display reflects the deletion.
                rewriteButtons();
            }
        }
    }
}
