/*
 * Represents one 2D particle whose position, velocity and acceleration are Vector2 values and
 * whose timing comes from the emitter that owns it. The public constructors chain into the base
 * particle, and the first one wraps the source rectangle, origin and flip into a SpriteFrame. The
 * internal constructor also binds the particle to an emitter and records that emitter's current
 * step. Age and Game are read through the emitter, and cloning rebuilds a particle from its
 * constructor values.
 */
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using UseFullness;
using DalmeDex.Foundation;
using DalmeDex.Graphics;

namespace DalmeDex
{
    public sealed class Particle2D:Particle<Vector2>, IEntity2D, ICloneable<Particle2D>
    {
        public Particle2D(int lifespan, Vector2 velocity, Vector2 acceleration, Color tint, Rectangle? sourceRectangle, Vector2? origin, 
                          SpriteEffects flip, Vector2 scale, Vector2 scaleChange, float angleRadians, float? rotateSpeedRadians)
            :this(lifespan, velocity, acceleration, tint, new SpriteFrame(sourceRectangle, origin, flip), scale, scaleChange, angleRadians, rotateSpeedRadians){}
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        float? _rotSpeed=0;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        ParticleEmitter2D _emitter=null;
        public Particle2D(int lifespan, Vector2 velocity, Vector2 acceleration, Color tint, SpriteFrame frame, Vector2 scale, Vector2 scaleChange, float angleRadians, float? rotateSpeedRadians)
            :base(lifespan, velocity, acceleration, tint, frame, scale, scaleChange, angleRadians){RotationSpeedRadians=rotateSpeedRadians;}
        internal Particle2D(ParticleEmitter2D emitter, int lifespan, Vector2 velocity, Vector2 acceleration, Color tint, SpriteFrame frame, Vector2 scale, Vector2 scaleChange, float angleRadians, float? rotateSpeedRadians)
            :this(lifespan, velocity, acceleration, tint, frame, scale, scaleChange, angleRadians, rotateSpeedRadians)
        {
            Emitter=emitter;
            if(Emitter!=null) BeginStep=Emitter.Step;
        }

        public override Vector2 Position{get; set;}
        public override Vector2 VelocityVector{get; set;}
        public override Vector2 Acceleration{get; set;}

        /// <summary>
        /// Each assignment passes through AngleVector2.CheckRotationRadians before it is stored.
        /// The constructors set it this way too, which replaces the field's initial 0.
        /// </summary>
        public float? RotationSpeedRadians{get{ return _rotSpeed;} set{ _rotSpeed=AngleVector2.CheckRotationRadians(value);}}
        /// <summary>
        /// A null degree value skips the check and is stored directly. A value such as 90 is
        /// converted to about 1.5708 radians and then goes through the radians setter.
        /// </summary>
        public float? RotationSpeedDegrees{get{return _rotSpeed.HasValue?MathHelper.ToDegrees(_rotSpeed.Value):(float?)null;} set{if(value.HasValue) RotationSpeedRadians=MathHelper.ToRadians(value.Value); else _rotSpeed=null;}}

        public Particle2D Clone()
        {
            return Clone(Emitter);
        }
        /// <summary>
        /// The copy gets a fresh BeginStep from the emitter's current step, so its age restarts at
        /// 0.
        /// </summary>
        internal Particle2D Clone(ParticleEmitter2D emitter)
        {
            return new Particle2D(emitter, Lifespan, VelocityVector, Acceleration, Tint, Frame, Scale, ScaleChange, AngleRadians, RotationSpeedRadians);
        }
        object System.ICloneable.Clone(){return Clone();}

        public sealed override ZenroRoGame Game {get{if(Emitter==null)return null;else return Emitter.Game;}}
        /// <summary>
        /// Counts steps since the particle joined its emitter. Joined at step 120 and read at step
        /// 150 gives 30, and -1 means there is no emitter.
        /// </summary>
        public sealed override int Age {get{if(Emitter==null)return -1;else return Emitter.Step-BeginStep;}}
        public ParticleEmitter2D Emitter
        {
            get{return _emitter;}
            internal set
            {
                // The emitter can be set only once, and later assignments are ignored while one is
                // set.
                if(_emitter!=null) return;
                _emitter=value;
                if(value!=null) BeginStep=value.Step;
            }
        }

    }
}
