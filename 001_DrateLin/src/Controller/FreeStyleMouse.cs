/*
 * Maps game actions to lists of mouse buttons and answers down, pressed and released queries for
 * each action through an Input object. Each action property passes its list to one of three
 * helpers that test every button in it, so an action with an empty list never fires. GetkeyMapping
 * and SetkeyMapping exchange six lists in a fixed order: jump, glide, switch, special, cancel,
 * back. PauseList is not part of that order. When m_JumpForGlide is set, jump buttons also count
 * as glide buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace DrateLin.Controller
{
    class FreeStyleMouse
    {
        private Input eb;

        protected Input Input
        {
            get { return eb; }
            set { eb = value; }        
        }


        /// <summary>
        /// Builds a fresh default mapping in GetkeyMapping order. The left button is at index 0
        /// (jump), the right button is at index 3 (special), and the other four lists are empty.
        /// </summary>
        public List<List<MouseButtons>> getDefaultMapping()
        {
            List<List<MouseButtons>> list = new List<List<MouseButtons>>();
    		
		    List<MouseButtons> _JumpList = new List<MouseButtons>();
            List<MouseButtons> _SwitchList = new List<MouseButtons>();
            List<MouseButtons> _GlideList = new List<MouseButtons>();
            List<MouseButtons> _SpecialList = new List<MouseButtons>();
		    List<MouseButtons> _CancelList = new List<MouseButtons>();
		    List<MouseButtons> _PauseList = new List<MouseButtons>();
		    List<MouseButtons> _BackList = new List<MouseButtons>();

		    _JumpList.Add(MouseButtons.LeftButton);
            _SpecialList.Add(MouseButtons.RightButton);

            list.Add(_JumpList);
            list.Add(new List<MouseButtons>());
            list.Add(new List<MouseButtons>());
            list.Add(_SpecialList);
            list.Add(new List<MouseButtons>());
            list.Add(new List<MouseButtons>());
    		
		    return list;    
        }

        /// <summary>
        /// When this is false, the three helpers report every action as not down, not pressed and
        /// not released.
        /// </summary>
        private bool mouseEnable = true;
        public List<MouseButtons> JumpList = new List<MouseButtons>();
        public List<MouseButtons> SwitchList = new List<MouseButtons>();
        public List<MouseButtons> GlideList = new List<MouseButtons>();
        public List<MouseButtons> SpecialList = new List<MouseButtons>();
        public List<MouseButtons> CancelList = new List<MouseButtons>();
        public List<MouseButtons> PauseList = new List<MouseButtons>();
        public List<MouseButtons> BackList = new List<MouseButtons>();

        public bool m_JumpForGlide = false;

        /// <summary>
        /// Gives the same bindings as getDefaultMapping: left button for jump, right button for
        /// special.
        /// </summary>
        public FreeStyleMouse( Input i )
        {
            this.Input = i;
            JumpList.Add( MouseButtons.LeftButton );            
            SpecialList.Add(MouseButtons.RightButton);
        }

        /// <summary>
        /// Returns the live lists, not copies, so adding to a returned list changes that binding
        /// directly.
        /// </summary>
        public List<List<MouseButtons>> GetkeyMapping()
        {
            return new List<List<MouseButtons>> { JumpList, GlideList, SwitchList, SpecialList, CancelList, BackList };
        }

        /// <summary>
        /// Requires exactly six lists in GetkeyMapping order. They are stored by reference, so
        /// later changes the caller makes to them alter the bindings. PauseList is left as it was.
        /// </summary>
        public void SetkeyMapping(List<List<MouseButtons>> list)
        {
            if (list.Count != 6)
                throw new IndexOutOfRangeException("WTF");

            JumpList = list[ 0 ];
            GlideList = list[1];
            SwitchList = list[2];
            SpecialList = list[3];
            CancelList = list[4];
            BackList = list[5];
            
        }

        /// <summary>
        /// True when any button in the list is down; an empty list gives false.
        /// </summary>
        private bool GetMouseButtonDownInList(List<MouseButtons> list)
        {
            if (!mouseEnable)
            {
                return false;
            }

                foreach (MouseButtons button in list)
                {
                    if (Input.IsMouseButtonDown(button))
                    {
                        return true;
                    }
                }
                    return false;            
        }

        private bool GetMouseButtonPressedInList(List<MouseButtons> list)
        {
            if (!mouseEnable)
            {
                return false;
            }

                // Reports a fresh press only when at least one listed button is down and every
                // listed button that is down is also reported pressed by Input. With Left held
                // from earlier and Right newly pressed, the result is false whichever comes first
                // in the list.
                bool pressed = false;
                foreach (MouseButtons button in list)
                {
                    if (Input.IsMouseButtonDown(button))
                    {
                        if (Input.IsMouseButtonPressed(button))
                        {
                            pressed = true;
                        }
                        else
                            return false;
                    }
                }
            return pressed;    
        }

        private bool GetMouseButtonReleasedInList(List<MouseButtons> list)
        {
            if (!mouseEnable)
            {
                return false;
            }

                // Reports a release only when no listed button is still down and at least one is
                // reported released. Releasing one button while another listed button is held
                // gives false.
                bool released = false;
                foreach (MouseButtons button in list)
                {
                    if (Input.IsMouseButtonDown(button))
                    {
                        return false;
                    }
                    if (Input.IsMouseButtonReleased(button))
                    {
                        released = true;
                    }
                }
            return released;    
        }

        public bool GlideDown
        {
            get
            {
                // With m_JumpForGlide, holding either a glide button or a jump button counts as
                // glide held.
                if(m_JumpForGlide)
                    return ( GetMouseButtonDownInList(GlideList) || GetMouseButtonDownInList(JumpList));
                else
                    return GetMouseButtonDownInList(GlideList);
            }
        }
        
        public bool GlidePressed
        {
            get
            {
                // A press counts only if the other list has no button down. So pressing jump while
                // a glide button is held, or the reverse, does not fire GlidePressed.
                if (m_JumpForGlide)
                    return (GetMouseButtonPressedInList(GlideList) && (!GetMouseButtonDownInList(JumpList))) || ( GetMouseButtonPressedInList(JumpList) && ( !GetMouseButtonDownInList(GlideList)));
                else
                    return GetMouseButtonPressedInList(GlideList);
            }
        }

        public bool GlideReleased
        {
            get
            {
                // Same rule for release: a release from one list counts only while no button of
                // the other list is down.
                if( m_JumpForGlide)
                    return (GetMouseButtonReleasedInList(GlideList) && (!GetMouseButtonDownInList(JumpList))) || (GetMouseButtonReleasedInList(JumpList) && (!GetMouseButtonDownInList(GlideList)));
                else
                    return GetMouseButtonReleasedInList(GlideList);
            }
        }

        public virtual bool ShortSingPressed
        {
            get
            {
                // ShortSing is read from CancelList.
                return GetMouseButtonPressedInList( CancelList );
            }
        }

        public bool ShortSingReleased
        {
            get
            {
                return GetMouseButtonReleasedInList( CancelList );
            }
        }

        public bool SpecialJumpPressed
        {
            get
            {
                return GetMouseButtonPressedInList(SpecialList);
            }
        }

        public bool SpecialJumpReleased
        {
            get
            {
                return GetMouseButtonReleasedInList(SpecialList);
            }
        }

        public bool SpecialJumpDown
        {
            get
            {
                return GetMouseButtonDownInList(SpecialList);
            }
        }

        public virtual bool PausePressed
        {
            get {
                // PauseList is filled neither by the constructor nor by SetkeyMapping, so this can
                // only be true if PauseList is filled directly.
                return GetMouseButtonPressedInList ( PauseList ) ;
            }
        }

        public bool PauseReleased
        {
            get
            {
                return GetMouseButtonReleasedInList(PauseList);
            }
        }

        public virtual bool JumpPressed
        {
            get {
                return GetMouseButtonPressedInList(JumpList);
            }
        }
        public bool JumpReleased
        {            
            get {
                return GetMouseButtonReleasedInList(JumpList);
           }
        }

        public bool JumpDown
        {
            get
            {
                return GetMouseButtonDownInList(JumpList);
            }
        }
        
        public bool SwitchVision
        {
            get
            {
                // SwitchVision is a fresh press on SwitchList, which is index 2 of the mapping.
                return GetMouseButtonPressedInList( SwitchList );
            }
        }

        public bool BackPressed
        {
            get
            {
                return GetMouseButtonPressedInList(BackList);
            }
        }
    }
}
