/*
 * Rectangle fill modes: Solid is 0, vertical and horizontal gradients take 4 to 7 and diagonals 8
 * to 11; VerticalTop equals GradientVertical and DiagonalTopLeft equals GradientDiagonal.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DalmeDex.Graphics
{
    public enum RectangleMode
    {
        Solid,
        
        VerticalTop   = GradientVertical,
        HorizontalLeft = 5,
        
        VerticalBottom = 6,
        HorizontalRight = 7,
        
        DiagonalTopLeft = GradientDiagonal,
        DiagonalTopRight = 9,

        DiagonalBottomLeft = 10,
        DiagonalBottomRight = 11,
        
        GradientVertical = 4,
        GradientDiagonal = 8
    }
}
