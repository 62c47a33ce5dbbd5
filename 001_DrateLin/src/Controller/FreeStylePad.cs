/*
 * Maps gamepad buttons and the left stick onto game actions. Each action keeps its own list of
 * buttons, and the properties ask the shared Input object whether any button in that list is held,
 * newly pressed or released. Mappings can be read and replaced as six lists in a fixed order:
 * jump, glide, special, switch, back, cancel. m_JumpForGlide lets the jump buttons double as
 * glide. DebugList starts empty, so DebugMode stays false until a button is added to it.
 */
using System.Collections.Generic;
using System.Linq;
using DrateLin.Engine;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace DrateLin.Controller
{
    public class FreeStylePad
    {
        /// <summary>
        /// When true, the glide checks also accept the jump buttons.
        /// </summary>
        public bool m_JumpForGlide = false;

        #region Properties

        private Input Input { set; get; }
        #endregion Properties

        public List<Buttons> JumpList = new List<Buttons>();
        public List<Buttons> SwitchList = new List<Buttons>();
        public List<Buttons> GlideList = new List<Buttons>();
        public List<Buttons> SpecialList = new List<Buttons>();
        public List<Buttons> CancelList = new List<Buttons>();
        public List<Buttons> PauseList = new List<Buttons>();
        public List<Buttons> BackList = new List<Buttons>();
        public List<Buttons> DebugList = new List<Buttons>();
        

        /// <summary>
        /// Default layout: A jumps, left trigger or left shoulder switches, right trigger glides, X
        /// is special, B cancels, Start pauses, and Y or Back goes back.
        /// </summary>
        public FreeStylePad(Input i)
        {
            this.Input = i;
            JumpList.Add(Buttons.A);
            SwitchList.Add(Buttons.LeftTrigger);
            SwitchList.Add(Buttons.LeftShoulder);
            GlideList.Add(Buttons.RightTrigger);
            SpecialList.Add(Buttons.X);
            CancelList.Add(Buttons.B);
            PauseList.Add(Buttons.Start);
            BackList.Add(Buttons.Y);
            BackList.Add(Buttons.Back);
        }

        /// <summary>
        /// Appends A to jump and B to cancel. Membership tests give the same answer even when an
        /// entry is repeated.
        /// </summary>
        public void initialiseAsMenuPad()
        {
            JumpList.Add(Buttons.A);
            CancelList.Add(Buttons.B);
        }

        #region Mapping methods
        /// <summary>
        /// Returns the label of the first list that holds the button, checked in the order jump,
        /// switch, glide, special, cancel, pause, back, debug. Returns an empty string if no list
        /// holds it.
        /// </summary>
        public string GetListName(Buttons b)
        {
            if(JumpList.Contains(b))
            {
                return "Jump/Glide";
            }
            else if (SwitchList.Contains(b))
            {
                return "Switch";
            }
            else if (GlideList.Contains(b))
            {
                return "Glide";
            }
            else if (SpecialList.Contains(b))
            {
                return "Special";
            }
            else if(CancelList.Contains(b))
            {
                return "Cancel";
            }
            else if(PauseList.Contains(b))
            {
                return "Pause";
            }
            else if(BackList.Contains(b))
            {
                return "Back";
            }
            else if (DebugList.Contains(b))
            {
                return "Debug";
            }
            else
                return string.Empty;
        }
        /// <summary>
        /// Labels by a fixed index from 0 to 7. This order is separate from the six-list order of
        /// GetkeyMapping, and any other index yields an empty string.
        /// </summary>
        public string GetListName(int bId)
        {
            if (bId == 0)
            {
                return "Jump/Glide";
            }
            else if (bId == 1)
            {
                return "Cancel";
            }
            else if (bId == 2)
            {
                return "Special";
            }
            else if (bId == 3)
            {
                return "Glide";
            }
            else if (bId == 4)
            {
                return "Switch";
            }
            else if (bId == 5)
            {
                return "Debug";
            }
            else if (bId == 6)
            {
                return "Pause";
            }
            else if (bId == 7)
            {
                return "Back";
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// Builds fresh lists for the default layout, in the same index order SetkeyMapping reads:
        /// 0 jump, 1 glide, 2 special, 3 switch, 4 back, 5 cancel. Pause and debug are not
        /// included.
        /// </summary>
        public List<List<Buttons>> getDefaultMapping()
        {
            List<List<Buttons>> result = new List<List<Buttons>>();
            List<Buttons> temp = new List<Buttons>();
            List<Buttons> temp1 = new List<Buttons>();
            List<Buttons> temp2 = new List<Buttons>();
            List<Buttons> temp3 = new List<Buttons>();
            List<Buttons> temp4 = new List<Buttons>();
            List<Buttons> temp5 = new List<Buttons>();

            temp.Add(Buttons.A);
            temp1.Add(Buttons.RightTrigger);
            temp2.Add(Buttons.X);
            temp3.Add(Buttons.LeftTrigger);
            temp3.Add(Buttons.LeftShoulder);
            temp4.Add(Buttons.Y);
            temp4.Add(Buttons.Back);
            temp5.Add(Buttons.B);

            result.Add(temp);
            result.Add(temp1);
            result.Add(temp2);
            result.Add(temp3);
            result.Add(temp4);
            result.Add(temp5);

            return result;
        }

        public virtual List<List<Buttons>> GetkeyMapping()
        {
            // Returns the live lists, not copies, so editing them changes the mapping at once.
            return new List<List<Buttons>> { JumpList, GlideList, SpecialList, SwitchList, BackList, CancelList };
        }

        /// <summary>
        /// Needs at least six lists, or ElementAt throws. Extra entries are ignored, and the given
        /// lists are kept by reference. Pause and debug stay as they were.
        /// </summary>
        public void SetkeyMapping(List<List<Buttons>> list)
        {
            this.JumpList = list.First();
            this.CancelList = list.ElementAt(5);
            this.SpecialList = list.ElementAt(2);
            this.GlideList = list.ElementAt(1);
            this.SwitchList = list.ElementAt(3);
            this.BackList = list.ElementAt(4);
        }
        #endregion Mapping methods

        #region private boolean getter
        /// <summary>
        /// True as soon as any button in the list is held; an empty list gives false.
        /// </summary>
        private bool GetButtonDownInList(List<Buttons> list)
        {
            foreach (Buttons b in list)
            {
                if(this.Input.IsButtonDown(b))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only if at least one listed button is held and every held button was newly pressed.
        /// Example: LeftTrigger is newly pressed while LeftShoulder is already held. The loop
        /// reaches LeftShoulder, finds it held but not new, and returns false, so a second button
        /// for the same action does not fire it again.
        /// </summary>
        private bool GetButtonPressedInList(List<Buttons> list)
        {
            bool result = false;
            foreach (Buttons b in list)
            {
                if (Input.IsButtonDown(b))
                {
                    if( Input.IsButtonPressed(b))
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
        /// True only if no listed button is held and at least one was just released. Letting go of
        /// one of two held buttons does not count until both are up.
        /// </summary>
        private bool GetButtonReleasedInList(List<Buttons> list)
        {
            bool result = false;
            foreach (Buttons b in list)
            {
                if (Input.IsButtonDown(b))
                {
                    return false;
                }
                if (Input.IsButtonReleased(b))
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
            get
            {
                return this.GetButtonPressedInList(DebugList);
            }
        }

        /// <summary>
        /// Hold check. With m_JumpForGlide on, holding either a glide button or a jump button
        /// counts.
        /// </summary>
        public bool GlideDown
        {
            get
            {
                if (this.m_JumpForGlide)
                {
                    return this.GetButtonDownInList(this.GlideList) || this.GetButtonDownInList(this.JumpList);
                }
                else
                {
                    return this.GetButtonDownInList(this.GlideList);
                }
            }

        }

        public bool GlidePressed
        {
            get
            {
                if (this.m_JumpForGlide)
                {
                    // Each source counts only while the other is not held. Pressing jump and glide
                    // in the same frame gives false, and so does pressing one while the other is
                    // already held.
                    return this.GetButtonPressedInList(this.GlideList) && !this.GetButtonDownInList(this.JumpList) || this.GetButtonPressedInList(this.JumpList) && !this.GetButtonDownInList(this.GlideList);
                }
                else
                {
                    return this.GetButtonPressedInList(this.GlideList);
                }
            }
        }

        public bool GlideReleased
        {
            get
            {
                if (this.m_JumpForGlide)
                {
                    // The same exclusion applies to release: letting go of glide while jump is
                    // still held is not a glide release.
                    return this.GetButtonReleasedInList(this.GlideList) && !this.GetButtonDownInList(this.JumpList) || this.GetButtonReleasedInList(this.JumpList) && !this.GetButtonDownInList(this.GlideList);
                }
                else
                {
                    return this.GetButtonReleasedInList(this.GlideList);
                }
            }
        }



        public bool ShortSingPressed
        {
            get
            {
                return this.GetButtonPressedInList(CancelList);
            }
        }

        public bool ShortSingReleased
        {
            get
            {
                return this.GetButtonReleasedInList(CancelList);
            }
        }


        public bool SpecialJumpPressed
        {
            get
            {
                return this.GetButtonPressedInList(SpecialList);
            }
        }

        public bool SpecialJumpReleased
        {
            get
            {
                return this.GetButtonReleasedInList(SpecialList);
            }
        }

        public bool SpecialJumpDown
        {
            get
            {
               return this.GetButtonDownInList(SpecialList);
            }
        }



        public bool PausePressed
        {
            get
            {
                return this.GetButtonPressedInList(PauseList);
            }
        }

        public bool PauseReleased
        {
            get
            {
                return this.GetButtonReleasedInList(PauseList);
            }
        }



        public bool JumpPressed
        {
            get
            {
                return this.GetButtonPressedInList(JumpList);
            }
        }

        public bool JumpReleased
        {
            get
            {
                return this.GetButtonReleasedInList(JumpList);
            }
        }

        public bool JumpDown
        {
            get
            {
               return  this.GetButtonDownInList(JumpList);
            }
        }


        /// <summary>
        /// Fires on a new press of any switch button.
        /// </summary>
        public bool SwitchVision
        {
            get
            {
                return this.GetButtonPressedInList(SwitchList);
            }
        }


        public bool BackPressed
        {
            get
            {
                return this.GetButtonPressedInList(BackList);
            }
        }

        public bool FullScreenToogle
        {
            get
            {
                // Needs Enter reported as pressed while left Alt is held down.
                return this.Input.IsKeyPressed(Keys.Enter) && this.Input.IsKeyDown(Keys.LeftAlt);
            }
        }

        public Vector2 Move {
        
            get
            {  Vector2 result = this.Input.LeftStick;
                return result;
            }
        
        }

        public bool DownJustPressed
        {
            get
            {
                return Input.JustLeftDownThreshold;
                
            }
        }

        public bool RightJustPressed
        {
            get
            {
                return Input.JustLeftRightThreshold;
            }
        }

        public bool LeftJustPressed
        {
            get
            {
                return Input.JustLeftLeftThreshold;
            }
        }

        public bool UpJustPressed
        {
            get
            {
                return Input.JustLeftUpThreshold;
            }
        }

        /// <summary>
        /// Down means stick Y below -0.7. A value of exactly -0.7 counts as neither held nor
        /// crossed by the edge checks below.
        /// </summary>
        public bool DownDown()
        {
            return this.Input.LeftStick.Y < -0.7f;
        }

        public bool DownRelease()
        {
            // The edge checks compare this frame's stick with LastLeftStick. A release is a
            // crossing from below -0.7 to above it, for example -0.9 then -0.2. A press is the
            // reverse crossing.
            return this.Input.LeftStick.Y > -0.7f && this.Input.LastLeftStick.Y < -0.7f;
        }

        public bool DownPressed()
        {
            return this.Input.LeftStick.Y < -0.7f && this.Input.LastLeftStick.Y > -0.7f;
        }
        #endregion Public Properties
    }
}
