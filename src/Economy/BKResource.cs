/*
 * A value type that bundles four player currencies with JSON short keys, component-wise
 * arithmetic, affordability checks and equality. Each arithmetic operator builds a new struct
 * field by field. Cash and Keys are long, while PremiumCurrency and Energy are int, and the float
 * operators cast each component back to its own width. The comparison operators require all four
 * components to meet the relation, so two values can be neither less nor greater than each other.
 */
using BoardKings.Utils;
using Newtonsoft.Json;
using System;

namespace BoardKings.Economy
{
    public struct BKResource
    {
        /// <summary>
        /// The one-letter PropertyName values are the JSON keys, so renaming one changes the
        /// serialized format that stored or sent data must match.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "c")]
        public long Cash { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "k")]
        public long Keys { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "p")]
        public int PremiumCurrency { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "e")]
        public int Energy { get; set; }

        public bool IsZero
        {
            get
            {
                return Cash == 0 && Keys == 0 && PremiumCurrency == 0 && Energy == 0;
            }
        }

        public bool HasAllResources 
        { 
            get 
            {
                // Cash is not part of this test. Keys, PremiumCurrency and Energy must each be
                // strictly positive, so Cash 0 with the other three at 1 returns true.
                return Keys > 0 && PremiumCurrency > 0 && Energy > 0;
            }
        }

        public void SetLongEnergySafe(long amount)
        {
            // Narrows a long into the int field through MathUtils.SafeConvertToInt instead of a
            // plain cast.
            Energy = MathUtils.SafeConvertToInt(amount);
        }

        public void SetLongPremiumSafe(long amount)
        {
            PremiumCurrency = MathUtils.SafeConvertToInt(amount);
        }

        public override string ToString()
        {
            return string.Format("Cash: {0} Keys: {1} Premium: {2} Energy: {3}", Cash, Keys, PremiumCurrency, Energy);
        }

        #region Equals & Hashcode

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            // A boxed BKResource is unboxed and compared field by field; any other type, and null,
            // gives false.
            return obj is BKResource && Equals((BKResource)obj);
        }

        public bool Equals(BKResource other)
        {
            return Cash == other.Cash && Keys == other.Keys && Energy == other.Energy && PremiumCurrency == other.PremiumCurrency;
        }

        /// <summary>
        /// Joins the components with colons in the order Cash, Keys, Energy, PremiumCurrency. Cash
        /// 10, Keys 2, Energy 5 and Premium 0 give "10:2:5:0", and two values give the same string
        /// exactly when all four fields match.
        /// </summary>
        public string GenerateUniqueString()
        {
            string hash = string.Empty;

            hash += Cash.ToString();

            hash += ":";
            hash += Keys.ToString();

            hash += ":";
            hash += Energy.ToString();

            hash += ":";
            hash += PremiumCurrency.ToString();

            return hash;
        }
        #endregion

        /// <summary>
        /// Plain assignment of this struct already copies it; this returns an equal, independent
        /// value written out field by field.
        /// </summary>
        public BKResource Clone()
        {
            return new BKResource
            {
                Cash = Cash,
                Energy = Energy,
                Keys = Keys,
                PremiumCurrency = PremiumCurrency
            };
        }

        /// <summary>
        /// Every component here must be at least the price's. A zero price component always passes,
        /// so Zero is affordable by any non-negative balance.
        /// </summary>
        public bool CanAfford(BKResource price)
        {
            return Cash >= price.Cash &&
                Energy >= price.Energy &&
                Keys >= price.Keys &&
                PremiumCurrency >= price.PremiumCurrency;
        }

        public static BKResource Zero
        {
            get { return new BKResource(); }
        }

        /// <summary>
        /// A missing value counts the same as one whose four fields are all zero.
        /// </summary>
        public static bool IsNullOrZero(BKResource? resource)
        {
            if (!resource.HasValue)
            {
                return true;
            }

            return resource.Value.IsZero;
        }
        #region Operators
        public static BKResource operator +(BKResource a, BKResource b)
        {
            return new BKResource
            {
                Cash = a.Cash + b.Cash,
                Keys = a.Keys + b.Keys,
                Energy = a.Energy + b.Energy,
                PremiumCurrency = a.PremiumCurrency + b.PremiumCurrency
            };
        }

        public static BKResource operator *(BKResource a, BKResource b)
        {
            return new BKResource
            {
                Cash = a.Cash * b.Cash,
                Keys = a.Keys * b.Keys,
                Energy = a.Energy * b.Energy,
                PremiumCurrency = a.PremiumCurrency * b.PremiumCurrency
            };
        }

        public static BKResource operator *(BKResource a, int b)
        {
            return new BKResource
            {
                Cash = a.Cash * b,
                Keys = a.Keys * b,
                Energy = a.Energy * b,
                PremiumCurrency = a.PremiumCurrency * b
            };
        }

        public static BKResource operator -(BKResource a, BKResource b)
        {
            return new BKResource
            {
                Cash = a.Cash - b.Cash,
                Keys = a.Keys - b.Keys,
                Energy = a.Energy - b.Energy,
                PremiumCurrency = a.PremiumCurrency - b.PremiumCurrency
            };
        }

        public static BKResource operator -(BKResource a)
        {
            return new BKResource
            {
                Cash = -a.Cash,
                Keys = -a.Keys,
                Energy = -a.Energy,
                PremiumCurrency = -a.PremiumCurrency
            };
        }

        /// <summary>
        /// Integer division per component, truncated toward zero. A zero in any field of b throws
        /// DivideByZeroException, even in a field the caller does not care about.
        /// </summary>
        public static BKResource operator /(BKResource a, BKResource b)
        {
            return new BKResource
            {
                Cash = a.Cash / b.Cash,
                Keys = a.Keys / b.Keys,
                Energy = a.Energy / b.Energy,
                PremiumCurrency = a.PremiumCurrency / b.PremiumCurrency
            };
        }

        /// <summary>
        /// Each product is truncated toward zero by the cast. Cash 10 times 0.25f is 2.5 and is
        /// stored as 2, while a result of -2.5 becomes -2.
        /// </summary>
        public static BKResource operator *(BKResource a, float f)
        {
            return new BKResource
            {
                Cash = (long)(a.Cash * f),
                Keys = (long)(a.Keys * f),
                Energy = (int)(a.Energy * f),
                PremiumCurrency = (int)(a.PremiumCurrency * f)
            };
        }

        /// <summary>
        /// Rounds each quotient up with Math.Ceiling, unlike the float multiply, which truncates:
        /// Cash 10 divided by 4f is 2.5 and is stored as 3.
        /// </summary>
        public static BKResource operator /(BKResource a, float f)
        {
            return new BKResource
            {
                Cash = (long)Math.Ceiling(a.Cash / f),
                Keys = (long)Math.Ceiling(a.Keys / f),
                Energy = (int)Math.Ceiling(a.Energy / f),
                PremiumCurrency = (int)Math.Ceiling(a.PremiumCurrency / f)
            };
        }

        /// <summary>
        /// True only when every component of a is strictly below b's. If any pair is equal or
        /// reversed, both &lt; and &gt; return false, so !(a &lt; b) does not imply a &gt;= b.
        /// </summary>
        public static bool operator <(BKResource a, BKResource b)
        {
            return a.Keys < b.Keys && a.Cash < b.Cash && a.Energy < b.Energy && a.PremiumCurrency < b.PremiumCurrency;
        }

        public static bool operator >(BKResource a, BKResource b)
        {
            return a.Keys > b.Keys && a.Cash > b.Cash && a.Energy > b.Energy && a.PremiumCurrency > b.PremiumCurrency;
        }

        /// <summary>
        /// Uses the same field comparison as Equals(BKResource), so == and Equals always agree.
        /// </summary>
        public static bool operator ==(BKResource a, BKResource b)
        {
            return (a.Cash == b.Cash &&
                    a.Keys == b.Keys &&
                    a.Energy == b.Energy &&
                    a.PremiumCurrency == b.PremiumCurrency);

        }

        public static bool operator !=(BKResource a, BKResource b)
        {
            return !(a == b);
        }
        #endregion
    }
}
