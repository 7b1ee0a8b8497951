/*
 * Computes how far a camera with a given angle of view must be from a bounding box, plus margins,
 * for the whole box to fit the viewport; the result is in the box's units.
 */
using valtaZo.Sylar.Infrastructure;

using System;
using System.Windows;

namespace valtaZo.Sylar.Common
{
    public static class ViewHelper
    {
        /// <summary>
        /// Calculates the height of the desired bounding box such that it will fit on the screen
        /// </summary>
        /// <param name="box">The bounding box</param>
        /// <param name="marginType">Either fixed or relative</param>
        /// <param name="leftMargin">The value of the left margin, same unit as the bounding box' values</param>
        /// <param name="topMargin">The value of the top margin, same unit as the bounding box' values</param>
        /// <param name="viewWidth">The viewport width</param>
        /// <param name="viewHeight">The viewport height</param>
        /// <param name="angleOfView">The angle of view in radians, measured horizontally or vertically,
        /// depending on the screen aspect</param>
        public static double CalculateHeightWhereBoundingBoxWillFitOnScreen(BoundingBox box,
            BoundingBoxMarginType marginType, double leftMargin, double topMargin,
            double viewWidth, double viewHeight, double angleOfView)
        {
            double marginalBoxWidth;
            double marginalBoxHeight;

            // Fixed margins add the given amount on each side. Relative margins are fractions of
            // the box size per side, so 0.1 widens a 100-wide box to 120.
            if (marginType == BoundingBoxMarginType.Absolute)
            {
                marginalBoxWidth = box.Width + 2 * leftMargin;
                marginalBoxHeight = box.Height + 2 * topMargin;
            }
            else
            {
                marginalBoxWidth = box.Width * (1 + 2 * leftMargin);
                marginalBoxHeight = box.Height * (1 + 2 * topMargin);
            }

            double widthHeightToUse;
            // The box side that fills the screen first decides the fit, and it is converted to the
            // longer screen axis, along which the angle of view applies; a square viewport counts
            // as taller.
            if (marginalBoxWidth / marginalBoxHeight > viewWidth / viewHeight)
            {
                if (viewWidth > viewHeight)
                {
                    widthHeightToUse = marginalBoxWidth;
                }
                else
                {
                    widthHeightToUse = marginalBoxWidth * viewHeight / viewWidth;
                }
            }
            else
            {
                if (viewWidth > viewHeight)
                {
                    widthHeightToUse = marginalBoxHeight * viewWidth / viewHeight;
                }
                else
                {
                    widthHeightToUse = marginalBoxHeight;
                }
            }

            // Example: a 100 by 50 box with fixed margins 10 and 5 becomes 120 by 60. In an 800 by
            // 600 view it is wider in ratio (2 > 1.33), so width 120 is used. With a 90 degree
            // angle, tan(45°) is 1 and the height is 120 / 2 = 60.
            return widthHeightToUse / (2 * Math.Tan(angleOfView / 2));
        }
    }
}
