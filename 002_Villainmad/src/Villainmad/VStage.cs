/*
 * Builds the playfield stage for VState: a single 2D layer, a particle emitter started when the
 * stage begins running, and a viewport that confines drawing to a 1000×640 area at (40, 40). It
 * lists no textures of its own. It reads the burst rectangle and the bullet texture name from
 * VState, so VState.BeginRun must fill in rectBurst before it loads this stage.
 */
using System;
using DalmeDex;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DalmeDex.Graphics;
using UseFullness;
using DalmeDex.Foundation;

namespace Villainmad
{
    class VStage : Stage<VState>
    {
        private static TextureLoader[] _texList = new TextureLoader[] { };

        public VStage(VState state)
            : base(state)
        {

        }

        protected override Layer2D[] Initialize2DLayers()
        {
            Layer2DStage<VStage> l2ds0 = new Layer2DStage<VStage>(this);

            return new Layer2D[]
            {
                l2ds0
            };
        }

        public override void BeginRun()
        {
            // Places the emitter at (472, 216), which is postVect1 shifted back by the same 40
            // pixels as the viewport origin set in DrawBackground.
            ParticleEmitter2D emit = new ParticleEmitter2D(base.Layers[0], VState.postVect1 - new Vector2(40), VState.texBullet);
            emit.SourceFrames.Add(new SpriteFrame(base.GameState.rectBurst));
            emit.BurstRate = new RangeInt(3, 6);
            emit.BurstSize = new RangeInt(4, 10);
            emit.BlendState = BlendState.Additive;
            emit.ParticleVelocityStart = new RangeFloat(8, 12);
            emit.ParticleVelocityEnd = new RangeFloat(4, 6);
            emit.ParticleLifespan = new RangeInt(50, 75);
            emit.ParticleRotationSpeedDegrees = new RangeFloat(-30, 30);
            emit.ParticleScaleStart = new RangeVector2(new Vector2(0.5f), new Vector2(0.25f));
            emit.ParticleScaleEnd = new RangeVector2(new Vector2(0.25f), new Vector2(0.125f));
            emit.ParticleTintStart = Color.Aqua;
            emit.ParticleTintEnd = Color.Blue;
            // Int16.MaxValue requests 32767 bursts.
            emit.StartBursts(Int16.MaxValue);
        }

        protected override void DrawBackground(GameTime gameTime)
        {
            // Matches the black rectangle that VState draws at (40, 40, 1000, 640) beneath this
            // stage.
            base.Game.Drawing.Viewport = new Viewport(40, 40, 1000, 640);
        }

        public override TextureLoader[] Texture2DList
        {
            get { return _texList; }
        }
    }
}
