/*
 * Answers game-action queries from the keyboard by asking Input about every key in an action's
 * list. The six remappable lists are swapped as one set by SetkeyMapping and read back in the same
 * slot order by GetkeyMapping. Pause, Debug, Space, PrintScreen and the arrows stay outside that
 * set, so remapping never unbinds them.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DrateLin.Controller
{
    /// <summary>
    /// Maps each game action to a list of keys, as FreeStylePad does for pad buttons; the arrows
    /// move.
    /// </summary>
    public class FreeStyleKeyboard
    {
        /// <summary>
        /// When true, the jump keys also count as glide keys.
        /// </summary>
        public bool m_JumpForGlide = false;

        private Input Input { set; get; }

        /// <summary>
        /// The constructor's SetkeyMapping call replaces the six remappable lists made here; only
        /// PauseList and DebugList keep these instances.
        /// </summary>
        public List<Keys> JumpList = new List<Keys>();
        public List<Keys> SwitchList = new List<Keys>();
        public List<Keys> GlideList = new List<Keys>();
        public List<Keys> SpecialList = new List<Keys>();
        public List<Keys> CancelList = new List<Keys>();
        public List<Keys> PauseList = new List<Keys>();
        public List<Keys> BackList = new List<Keys>();
        public List<Keys> DebugList = new List<Keys>();

        public FreeStyleKeyboard(Input i)
        {
            this.Input = i;
            SetkeyMapping(getDefaultMapping());
            // Added after the mapping because SetkeyMapping never touches these two lists, so
            // Escape and F1 survive any later remapping.
            PauseList.Add(Keys.Escape);
            DebugList.Add(Keys.F1);
        }

        /// <summary>
        /// Menus also confirm with Enter and cancel with Backspace.
        /// </summary>
        public void initialiseAsMenuKeyboard()
        {
            // Each call appends again, and a later SetkeyMapping drops these additions. With the
            // default mapping Backspace is also the Back key, so in a menu it sets both
            // BackPressed and ShortSingPressed.
            JumpList.Add(Keys.Enter);
            CancelList.Add(Keys.Back);
        }

        #region Mapping methods
        /// <summary>
        /// Slot order, as FreeStylePad's: Jump, Glide, Special, Switch, Back, Cancel.
        /// </summary>
        public List<List<Keys>> getDefaultMapping()
        {
            // New lists are built on each call, so the stored default mapping and later results
            // never share lists.
            return new List<List<Keys>>
            {
                new List<Keys> { Keys.Space },
                new List<Keys> { Keys.LeftShift },
                new List<Keys> { Keys.X },
                new List<Keys> { Keys.Tab },
                new List<Keys> { Keys.Back },
                new List<Keys> { Keys.C }
            };
        }

        public List<List<Keys>> GetkeyMapping()
        {
            // The inner lists are the live ones, so adding a key to an entry changes the mapping
            // at once. The order matches SetkeyMapping's indices, so the result can be passed
            // straight back.
            return new List<List<Keys>> { JumpList, GlideList, SpecialList, SwitchList, BackList, CancelList };
        }

        /// <summary>
        /// Pause and Debug are kept; the given lists are stored without being copied.
        /// </summary>
        public void SetkeyMapping(List<List<Keys>> list)
        {
            // With fewer than six entries the List indexer throws at the first missing index,
            // after the earlier slots are already replaced; entries past the sixth are ignored.
            JumpList = list[0];
            GlideList = list[1];
            SpecialList = list[2];
            SwitchList = list[3];
            BackList = list[4];
            CancelList = list[5];
        }
        #endregion Mapping methods

        #region private boolean getter
        private bool GetKeyDownInList(List<Keys> list)
        {
            foreach (Keys k in list)
            {
                if (Input.IsKeyDown(k))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when a key of the list went down this frame and none was already held.
        /// </summary>
        private bool GetKeyPressedInList(List<Keys> list)
        {
            // Example: with Space and Enter in the list, Enter going down while Space is held from
            // an earlier frame gives false, whichever comes first in the list; an empty list gives
            // false.
            bool result = false;
            foreach (Keys k in list)
            {
                if (Input.IsKeyDown(k))
                {
                    if (Input.IsKeyPressed(k))
                    {
                        result = true;
                    }
                    else
                        return false;
                }
            }
            return result;
        }

        /// <summary>
        /// True when a key of the list was released this frame and none is still held.
        /// </summary>
        private bool GetKeyReleasedInList(List<Keys> list)
        {
            // A held key returns false at once, whatever its position in the list; an empty list
            // gives false.
            bool result = false;
            foreach (Keys k in list)
            {
                if (Input.IsKeyDown(k))
                {
                    return false;
                }
                if (Input.IsKeyReleased(k))
                {
                    result = true;
                }
            }
            return result;
        }
        #endregion private boolean getter

        #region Public Properties
        public bool DebugMode
        {
            get { return GetKeyPressedInList(DebugList); }
        }

        public bool GlideDown
        {
            get
            {
                // Any held jump or glide key keeps the glide going.
                if (m_JumpForGlide)
                {
                    return GetKeyDownInList(GlideList) || GetKeyDownInList(JumpList);
                }
                return GetKeyDownInList(GlideList);
            }
        }

        public bool GlidePressed
        {
            get
            {
                if (m_JumpForGlide)
                {
                    // && binds tighter than ||, so this is (glide pressed, no jump held) or (jump
                    // pressed, no glide held): pressing one kind while the other is held is no new
                    // press, as GlideDown was already true.
                    return GetKeyPressedInList(GlideList) && !GetKeyDownInList(JumpList) || GetKeyPressedInList(JumpList) && !GetKeyDownInList(GlideList);
                }
                return GetKeyPressedInList(GlideList);
            }
        }

        public bool GlideReleased
        {
            get
            {
                if (m_JumpForGlide)
                {
                    // Same shape as GlidePressed: releasing one kind while the other is still held
                    // is no release, because GlideDown stays true.
                    return GetKeyReleasedInList(GlideList) && !GetKeyDownInList(JumpList) || GetKeyReleasedInList(JumpList) && !GetKeyDownInList(GlideList);
                }
                return GetKeyReleasedInList(GlideList);
            }
        }

        public bool ShortSingPressed
        {
            // Short sing reads the Cancel slot.
            get { return GetKeyPressedInList(CancelList); }
        }

        public bool ShortSingReleased
        {
            get { return GetKeyReleasedInList(CancelList); }
        }

        public bool SpecialJumpPressed
        {
            get { return GetKeyPressedInList(SpecialList); }
        }

        public bool SpecialJumpReleased
        {
            get { return GetKeyReleasedInList(SpecialList); }
        }

        public bool SpecialJumpDown
        {
            get { return GetKeyDownInList(SpecialList); }
        }

        public bool PausePressed
        {
            get { return GetKeyPressedInList(PauseList); }
        }

        public bool PauseReleased
        {
            get { return GetKeyReleasedInList(PauseList); }
        }

        public bool JumpPressed
        {
            get { return GetKeyPressedInList(JumpList); }
        }

        public bool JumpReleased
        {
            get { return GetKeyReleasedInList(JumpList); }
        }

        public bool JumpDown
        {
            get { return GetKeyDownInList(JumpList); }
        }

        public bool SwitchVision
        {
            get { return GetKeyPressedInList(SwitchList); }
        }

        public bool BackPressed
        {
            get { return GetKeyPressedInList(BackList); }
        }

        public bool SpacePressed
        {
            // Space is read directly, so it answers even when Jump is mapped to other keys.
            get { return Input.IsKeyPressed(Keys.Space); }
        }

        public bool PrintScreen
        {
            get { return Input.IsKeyPressed(Keys.PrintScreen); }
        }

        public bool DownJustPressed
        {
            get { return Input.IsKeyPressed(Keys.Down); }
        }

        public bool UpJustPressed
        {
            get { return Input.IsKeyPressed(Keys.Up); }
        }

        public bool LeftJustPressed
        {
            get { return Input.IsKeyPressed(Keys.Left); }
        }

        public bool RightJustPressed
        {
            get { return Input.IsKeyPressed(Keys.Right); }
        }

        /// <summary>
        /// The arrows as a stick: Y is positive upward, as the pad's.
        /// </summary>
        public Vector2 Move
        {
            get
            {
                Vector2 result = Vector2.Zero;
                // Opposite arrows cancel, Left with Right giving X 0; diagonals are not
                // normalised, so Up with Right gives (1, 1), of length about 1.41.
                if (Input.IsKeyDown(Keys.Left)) result.X -= 1;
                if (Input.IsKeyDown(Keys.Right)) result.X += 1;
                if (Input.IsKeyDown(Keys.Up)) result.Y += 1;
                if (Input.IsKeyDown(Keys.Down)) result.Y -= 1;
                return result;
            }
        }
        #endregion Public Properties
    }
}
