using System.Collections.Generic;
using Microsoft.Xna.Framework;
using NorleZa.CurveEngine.CurveType;

namespace NorleZa.ParticleEngine
{
    /// <summary>
    /// Base of every item of an effect (system, emitter, particle, curve, curve point). Items that
    /// are saved take a unique id from the controller, so the flat save file can be linked again.
    /// </summary>
    public abstract class ParticleBaseItem : ToMapEditor.Selectable.Selectable
    {
        public int uniqueId { get; set; }

        public float dure { get; set; }

        public ParticleBaseItem()
            : this(true)
        {
        }

        /// <summary>
        /// Live particles and runtime curve points pass false: they are never saved, so they take
        /// no id and leave the counter alone.
        /// </summary>
        public ParticleBaseItem(bool takeUniqueId)
        {
            if (takeUniqueId)
                uniqueId = ParticleControler.Instance.UniqueId++;
        }

        public virtual void draw()
        {
        }

        public virtual void draw(Vector2 offset)
        {
        }

        public virtual void update(float elapsedTime)
        {
        }

        public virtual void PaintingUpdate(float elapsedTime)
        {
        }

        public virtual void TimeLineForceDraw()
        {
        }

        public virtual ParticleSystem.ParticleSystem getSystem()
        {
            return null;
        }

        public virtual List<LanreVanCurve> getCurveList()
        {
            return new List<LanreVanCurve>();
        }
    }
}
