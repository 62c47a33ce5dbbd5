/*
 * Keeps the list of active ToMapEffect instances and drives them each frame. AddEffect registers
 * an effect and initialises it with this manager, update advances every listed effect, and Draw
 * sets each effect's parameters before drawing it. Removal is deferred through a second list that
 * update empties before it iterates. m_freezeTime is a millisecond countdown that any effect
 * flagged m_freezeUpdate refills to 200 during update.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DrateLin.Engine.Sound;
using Box2D.net;


namespace DrateLin.Engine.Effect
{
public class EffectManager
{
    public RenderManager Rendermanager { get; private set; }
    public AudioEngine m_audioEngine;
        
#region members

    private List<ToMapEffect> m_effectList;
    private List<ToMapEffect> m_removeListEffet;
    /// <summary>
    /// update lowers this by the frame's elapsed milliseconds and nothing clamps it, so it drops
    /// below zero once no effect refills it; e.g. 200 becomes 184 after a 16 ms frame.
    /// </summary>
    public float m_freezeTime; //en milliseconde

#endregion

    #region properties
        
    public GameCamera Camera
    {
        get{
            return Rendermanager.Camera; 
        }
    }

#endregion
       
#region public
    public EffectManager(RenderManager rm, AudioEngine Audio)
    {
        Rendermanager = rm;
        m_effectList = new List<ToMapEffect>();
        m_removeListEffet = new List<ToMapEffect>();
        m_audioEngine = Audio;
    }

    public void initialise()
    {
        
    }

    public void update(GameTime dt)
    {
        m_freezeTime -= dt.ElapsedGameTime.Milliseconds;


        // Pending removals are applied here, before the loop below, so removeEffect can be called
        // while m_effectList is being enumerated; until then a removed effect stays listed and
        // Draw still visits it.
        foreach(ToMapEffect me in m_removeListEffet)
        {
            m_effectList.Remove(me);
        }
        m_removeListEffet.Clear();
        
        foreach (ToMapEffect me in m_effectList){
            me.update(dt);

            if (me.m_freezeUpdate) m_freezeTime = 200;
        }
    }

    public void AddEffect(ToMapEffect e)
    {
        m_effectList.Add(e);
        e.initialise(this);
    }

    public void removeEffect(ToMapEffect e)
    {
        e.reset();
        m_removeListEffet.Add(e);
    }
   


    public void Draw()
    {
        foreach (ToMapEffect me in m_effectList)
        {
            me.setParams();

            me.Draw();
        }
    }

    public void Reset()
    {
        foreach (ToMapEffect me in m_effectList)
        {
            me.reset();
        }
        m_effectList.Clear();
        m_removeListEffet.Clear();
    }

    public void ChangeLevel(int levelID)
    {
        // AddEffect runs initialise before the fade values below are set, so setParams is called
        // afterwards to apply the 0 to 1 fade over 1000 ms.
        Fade f = new Fade();
        AddEffect(f);
        f.m_startValue = 0;
        f.m_endValue = 1;
        f.m_fadeTime = 1000;
        f.m_freezeUpdate = false;
        f.setParams();
    }

    public void stopAllShake()
    {
        foreach (ToMapEffect me in m_effectList)
        {
            if (me is ShakeCam)
                me.reset();
        }
    }
#endregion
}
}
