/*
 * Orders graphics cards by vendor for the hardware decoding list, reading the vendor only from
 * substrings in each card name. In ascending order ATI cards come first, then cards of no listed
 * vendor, then NVIDIA, then Intel. Cards of one vendor are ordered by name, ignoring case.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using CameraCompanion.Media.Video.Configuration.Private.GraphicsCards;

namespace CameraCompanion.Media.Video.Configuration.Private
{
    internal class GraphicsCardSorter : Comparer<GraphicsCard>
    {
        public override int Compare(GraphicsCard x, GraphicsCard y)
        {
            Parameter.RequiresNotNull(x);
            Parameter.RequiresNotNull(y);

            // Identical names are equal before any vendor test, so a card compared with itself
            // gives 0.
            if (x.Name.Equals(y.Name, StringComparison.Ordinal))
            {
                return 0;
            }

            if (x.IsIntel() && y.IsIntel())
            {
                return string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
            }
            
            if (x.IsNvidia() && y.IsNvidia())
            {
                return string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
            }

            if (x.IsAti() && y.IsAti())
            {
                return string.Compare(x.Name, y.Name, StringComparison.OrdinalIgnoreCase);
            }

            // For mixed vendors, "Intel UHD" against "NVIDIA GeForce" has x as Intel, so 1 puts
            // Intel after NVIDIA.
            if (x.IsIntel())
            {
                return 1;
            }

            if (y.IsIntel())
            {
                return -1;
            }

            if (x.IsNvidia())
            {
                return 1;
            }

            if (y.IsNvidia())
            {
                return -1;
            }

            if (x.IsAti())
            {
                return -1;
            }

            if (y.IsAti())
            {
                return 1;
            }

            return 0;
        }
    }
}
