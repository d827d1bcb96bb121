using Microsoft.Xna.Framework.Graphics;

namespace DalmeDex.Graphics {
    /// <summary>
    /// Contains the render states used for drawing. A <c>null</c> state uses the SpriteBatch default.
    /// </summary>
    public abstract class DrawOptionsBase {
        /// <summary>
        /// Gets or sets the blend state.
        /// </summary>
        public BlendState BlendState { get; set; }

        /// <summary>
        /// Gets or sets the sampler state.
        /// </summary>
        public SamplerState SamplerState { get; set; }

        /// <summary>
        /// Gets or sets the depth-stencil state.
        /// </summary>
        public DepthStencilState DepthStencilState { get; set; }

        /// <summary>
        /// Gets or sets the rasterizer state.
        /// </summary>
        public RasterizerState RasterizerState { get; set; }

        /// <summary>
        /// Gets or sets the effect.
        /// </summary>
        public Effect Effect { get; set; }
    }
}
