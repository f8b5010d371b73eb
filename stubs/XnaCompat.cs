// Stand-in (adapter): the XNA 3.1 members that MonoGame, an XNA 4 API, dropped and the game still
// calls. SpriteBatch.Begin(SpriteBlendMode) and GameTime.TotalRealTime hand on to MonoGame.
using System;

namespace Microsoft.Xna.Framework.Graphics
{
    /// <summary>
    /// The XNA 3.1 blend modes the game passes to SpriteBatch.Begin.
    /// </summary>
    public enum SpriteBlendMode
    {
        AlphaBlend,
        Additive
    }

    public static class SpriteBatchBlendModeExtensions
    {
        /// <summary>
        /// Begins a deferred batch the way XNA 3.1 did: AlphaBlend blends non-premultiplied colours
        /// (source alpha, inverse source alpha), and Additive adds source-alpha-weighted colour.
        /// </summary>
        public static void Begin(this SpriteBatch spriteBatch, SpriteBlendMode blendMode)
        {
            BlendState blendState = blendMode == SpriteBlendMode.Additive ? BlendState.Additive : BlendState.NonPremultiplied;
            spriteBatch.Begin(SpriteSortMode.Deferred, blendState);
        }
    }
}

namespace Microsoft.Xna.Framework
{
    public static class GameTimeRealTimeExtensions
    {
        extension(GameTime gameTime)
        {
            /// <summary>
            /// The game's total time as MonoGame keeps it: MonoGame keeps no separate real-time
            /// clock.
            /// </summary>
            public TimeSpan TotalRealTime
            {
                get { return gameTime.TotalGameTime; }
            }
        }
    }
}
