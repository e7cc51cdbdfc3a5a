/*
 * Holds immutable per-product-type error counts in a ProductType-to-count dictionary. Lookups
 * treat a missing type as zero. Equality compares the counts for every defined ProductType rather
 * than the dictionary contents, so a dictionary holding an explicit zero equals one without that
 * key. Hash codes follow the same per-type counts.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.ApplicationWindow.Workspace
{
    internal readonly struct ErrorCount : IEquatable<ErrorCount>
    {
        private readonly IImmutableDictionary<ProductType, int> errorCountDictionary;

        private ErrorCount(IImmutableDictionary<ProductType, int> errorCountDictionary)
        {
            this.errorCountDictionary = errorCountDictionary;
        }

        public static ErrorCount Empty => new ErrorCount(ImmutableDictionary<ProductType, int>.Empty);

        public int AllErrors => errorCountDictionary.Sum(x => x.Value);

        public static bool operator ==(ErrorCount left, ErrorCount right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ErrorCount left, ErrorCount right)
        {
            return !(left == right);
        }

        public int GetErrorCount(params ProductType[] productTypes)
        {
            // The array must be non-empty; a null array also makes the condition false.
            Parameter.Requires(productTypes?.Length > 0, "Must specify a ProductType");

            // A lambda inside a struct cannot use instance fields, so the dictionary reference is
            // read into a local for the Sum below. Example: with counts of 2 for one type and 3
            // for another, asking for the first type plus an absent one gives 2 + 0 = 2.
            var tempDictionary = errorCountDictionary;
            return
                productTypes.Sum(
                    pt => tempDictionary.TryGetValue(pt,
                                                     out var errorCount)
                              ? errorCount
                              : 0);
        }

        public static ErrorCount Create(IImmutableDictionary<ProductType, int> errorCountDictionary)
        {
            return new ErrorCount(errorCountDictionary);
        }

        public override string ToString()
        {
            // Produces type=count pairs joined by a comma and a space; an empty dictionary gives
            // an empty string.
            var res = errorCountDictionary.Select(item => $"{item.Key}={item.Value}");
            return string.Join(", ", res);
        }

        public bool Equals(ErrorCount other)
        {
            // The same dictionary, or two null dictionaries as in default(ErrorCount), compares
            // equal without looking at any counts.
            if (ReferenceEquals(errorCountDictionary, other.errorCountDictionary))
            {
                return true;
            }

            if ((errorCountDictionary == null) || (other.errorCountDictionary == null))
            {
                return false;
            }

            // Keys outside the defined enum values are not compared. Example: a dictionary holding
            // 0 for some type equals Empty, because both report 0 for that type.
            foreach (var productType in (ProductType[])Enum.GetValues(typeof(ProductType)))
            {
                var thisProductTypeCount = GetErrorCount(productType);
                var otherProductTypeCount = other.GetErrorCount(productType);
                if (thisProductTypeCount != otherProductTypeCount)
                {
                    return false;
                }
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is ErrorCount other && Equals(other);
        }

        public override int GetHashCode()
        {
            // The hash is built from the count of every ProductType value, so counts that compare
            // equal also hash equally.
            if (errorCountDictionary == null)
            {
                return 0;
            }

            // Uses a 17/31 combine over each type's count in enum order; unchecked lets the
            // product wrap instead of throwing.
            var hash = 17;
            foreach (var productType in (ProductType[])Enum.GetValues(typeof(ProductType)))
            {
                hash = unchecked((hash * 31) + GetErrorCount(productType));
            }

            return hash;
        }
    }
}
