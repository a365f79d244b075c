/*
 * Immutable pairing of a commodity type with a float amount; its arithmetic operators return new
 * values. Operators taking two quantities call Validate first and throw InvalidOperationException
 * when the types differ, so 5 soft currency plus 3 soft currency gives 8 soft currency, while
 * adding hard currency throws. Operators taking a float touch only the amount and keep the type.
 * Equality compares both type and amount without validating.
 */
using System;
using Telrotra.Utils.Parsing.JSON;

namespace Telrotra.Utils.Store
{
    public struct CommodityQuantity
    {
        [JsonSerializeField]
        private CommodityType commodityType;
        [JsonSerializeField]
        private float quantity;

        public CommodityType Type { get { return this.commodityType; } }
        public float Quantity { get { return this.quantity; } }

        public CommodityQuantity(CommodityType commodityType, float quantity)
        {
            this.commodityType = commodityType;
            this.quantity = quantity;
        }

        public CommodityQuantity(CommodityQuantity commodityQuantity)
        {
            this.commodityType = commodityQuantity.Type;
            this.quantity = commodityQuantity.Quantity;
        }

        /// <summary>
        /// XOR of both hashes; quantities equal by == have equal identifiers and amounts, so their
        /// hashes match.
        /// </summary>
        public override int GetHashCode()
        {
            return commodityType.GetHashCode() ^ quantity.GetHashCode();
        }

        /// <summary>
        /// Only an exact CommodityQuantity counts; a boxed quantity with the same type and amount
        /// is equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null &&
                   obj.GetType() == typeof(CommodityQuantity) && 
                   this == (CommodityQuantity)obj;
        }

        public static CommodityQuantity operator +(CommodityQuantity a, CommodityQuantity b) 
        {
			Validate(a, b);

            // The result takes a's type, which matches b's once Validate has passed.
            return new CommodityQuantity(a.commodityType, a.quantity + b.quantity);
        }

        public static CommodityQuantity operator -(CommodityQuantity a, CommodityQuantity b)
        {
            Validate(a, b);

            return new CommodityQuantity(a.commodityType, a.quantity - b.quantity);
        }

        /// <summary>
        /// -- and ++ change the amount by exactly 1 and skip validation.
        /// </summary>
        public static CommodityQuantity operator --(CommodityQuantity a)
        {
            return new CommodityQuantity(a.commodityType, a.Quantity - 1);
        }

        public static CommodityQuantity operator ++(CommodityQuantity a)
        {
            return new CommodityQuantity(a.commodityType, a.Quantity + 1);
        }
        
        /*
        * Explanation for isolated validation; 
        * Having a check for 'is CommodityQuantity' on the float par would cause conflicts with
        * in these cases where you go : commodity < 0; commodity > 0;
        */

        public static bool operator>(CommodityQuantity a, CommodityQuantity b)
        {
            Validate(a, b);

            return a.quantity > b.quantity;
        }

        public static bool operator<(CommodityQuantity a, CommodityQuantity b)
        {
            Validate(a, b);

            return a.quantity < b.quantity;
        }

        public static bool operator >=(CommodityQuantity a, CommodityQuantity b)
        {
            Validate(a, b);

            return a.quantity >= b.quantity;
        }

        public static bool operator <=(CommodityQuantity a, CommodityQuantity b)
        {
            Validate(a, b);

            return a.quantity <= b.quantity;
        }

        /// <summary>
        /// No validation here: quantities of different types are simply unequal rather than an
        /// error.
        /// </summary>
        public static bool operator ==(CommodityQuantity a, CommodityQuantity b)
        {
            return a.commodityType == b.commodityType && a.quantity == b.quantity;
        }

        public static bool operator !=(CommodityQuantity a, CommodityQuantity b)
        {
            return a.commodityType != b.commodityType || a.quantity != b.quantity;
        }

        /// <summary>
        /// No type check with a float operand: 5 soft currency plus 2.5 gives 7.5 soft currency.
        /// </summary>
        public static CommodityQuantity operator +(CommodityQuantity a, float b)
        {
            return new CommodityQuantity(a.commodityType, a.quantity + b);
        }

        public static CommodityQuantity operator -(CommodityQuantity a, float b)
        {
            return new CommodityQuantity(a.commodityType, a.quantity - b);
        }

        /// <summary>
        /// Compares only the amount, which suits checks like quantity &gt; 0.
        /// </summary>
        public static bool operator >(CommodityQuantity a, float b)
        {
            return a.quantity > b;
        }

        public static bool operator <(CommodityQuantity a, float b)
        {
            return a.quantity < b;
        }

        public static bool operator >=(CommodityQuantity a, float b)
        {
            return a.quantity >= b;
        }

        public static bool operator <=(CommodityQuantity a, float b)
        {
            return a.quantity <= b;
        }

        /// <summary>
        /// Types are compared through CommodityType's ==, which looks only at identifiers, so tags
        /// make no difference.
        /// </summary>
        private static void Validate(CommodityQuantity a, CommodityQuantity b)
        {
            //verify commodity type are the same
            if (a.commodityType != b.commodityType)
            {
                throw new InvalidOperationException(String.Format("Commodity type of {0} does not match type of {1}.",
                                                                  a.commodityType.ToString(),
                                                                  b.commodityType.ToString()));
            }
        }

        public override string ToString()
        {
            return "CommodityQuantity, type :" + commodityType + ", value: " + quantity;
        }
    }
}
