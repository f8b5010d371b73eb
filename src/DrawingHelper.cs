using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace _4thOfJuly
{
    public static class DrawingHelper
    {
        /// <summary>
        /// Makes a square texture, 2 × radius + 1 pixels a side, holding a filled circle of that
        /// radius in color whose outermost pixel ring is borderColor; outside the circle is
        /// transparent.
        /// </summary>
        public static Texture2D CreateCircleTexture(GraphicsDevice graphicsDevice, int radius, Color color, Color borderColor)
        {
            int diameter = radius * 2 + 1;
            Color[] data = new Color[diameter * diameter];
            Vector2 center = new Vector2(radius, radius);

            for (int y = 0; y < diameter; y++)
            {
                for (int x = 0; x < diameter; x++)
                {
                    float distance = Vector2.Distance(new Vector2(x, y), center);
                    if (distance > radius)
                    {
                        data[y * diameter + x] = Color.Transparent;
                    }
                    else if (distance > radius - 1)
                    {
                        data[y * diameter + x] = borderColor;
                    }
                    else
                    {
                        data[y * diameter + x] = color;
                    }
                }
            }

            Texture2D texture = new Texture2D(graphicsDevice, diameter, diameter);
            texture.SetData(data);
            return texture;
        }
    }
}
