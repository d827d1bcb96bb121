/*
 * Draws a loading bar, fading in from black when loading starts and fading out to black when it
 * ends.
 */
using Microsoft.Xna.Framework;
using DalmeDex;
using DalmeDex.Audio;
using DalmeDex.Graphics;

namespace Villainmad
{
    class VLoadingScreen : LoadingScreen
    {
        /// <summary>
        /// The inner rectangle is inset 8 pixels on every side of the outer one, which leaves a red
        /// frame around it.
        /// </summary>
        Rectangle outerRect = new Rectangle(128, 128, 1024, 128), innerRect = new Rectangle(136, 136, 1008, 112);

        public VLoadingScreen(VGame game)
            : base(game)
        {

        }

        protected override void Draw(GameTime gameTime)
        {
            Rectangle progress = this.innerRect;
            // Scales the inner width by the fraction of items loaded: with 3 of 6 items loaded,
            // the 1008-pixel width becomes 504.
            progress.Width = (int)(progress.Width * (LoadingItemsTotal / (float)LoadingMaxTotal));

            DrawRectangleOptions dro = new DrawRectangleOptions();
            dro.Tint = Color.Red;
            // The three rectangles are drawn back to front: the red frame, then the black trough,
            // then the white fill on top.
            Game.Drawing.Draw2DRectangle(this.outerRect, dro);
            dro.Tint = Color.Black;
            Game.Drawing.Draw2DRectangle(this.innerRect, dro);
            dro.Tint = Color.White;
            Game.Drawing.Draw2DRectangle(progress, dro);
        }

        public override void BeginRun()
        {
            // base.BeginRun is handed to SetFade as a callback rather than being called here
            // directly.
            SetFade(Color.Black, Color.Transparent, 30, base.BeginRun);
        }

        public override void EndRun()
        {
            SetFade(Color.Transparent, Color.Black, 15, base.EndRun);
        }
    }
}
