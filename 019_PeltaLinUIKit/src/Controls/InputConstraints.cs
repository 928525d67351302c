/*
 * Factory properties that return ready-made numeric input constraints, each pairing
 * IntegerInputConstraint or DoubleInputConstraint with one NumberTypes value. Every getter builds
 * a new object on each read, so a caller can change one instance, for example its MaxLength,
 * without affecting any other. Two reads of the same property never return the same reference.
 * Unconstraint is the exception: it is one static readonly InputUnconstraint shared by all users,
 * so a MaxLength set on it is seen everywhere it is used.
 */
namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// 表示极其常见的输入约束
    /// </summary>
    public static class InputConstraints
    {
        /// <summary>
        /// 获取一个通用整数输入约束
        /// </summary>
        public static IntegerInputConstraint Integer
        {
            get
            {
                // A fresh instance on every read; keep it in a local if the same constraint object
                // must be reused.
                return new IntegerInputConstraint
                {
                    NumberType = NumberTypes.Number
                };
            }
        }
        /// <summary>
        /// 获取一个正整数输入约束
        /// </summary>
        public static IntegerInputConstraint PositiveInteger
        {
            get
            {
                // Same shape as Integer, differing only in NumberType; the constraint class
                // decides what each NumberType admits.
                return new IntegerInputConstraint
                {
                    NumberType = NumberTypes.PositiveNumber
                };
            }
        }
        /// <summary>
        /// 获取一个负整数输入约束
        /// </summary>
        public static IntegerInputConstraint NegativeInteger
        {
            get
            {
                // A new object per read, like the other getters, set to NegativeNumber.
                return new IntegerInputConstraint
                {
                    NumberType = NumberTypes.NegativeNumber
                };
            }
        }
        /// <summary>
        /// 获取一个非负整数输入约束
        /// </summary>
        public static IntegerInputConstraint NonnegativeInteger
        {
            get
            {
                // NonnegativeNumber and PositiveNumber are separate values, so whether zero is
                // admitted depends on which one is chosen.
                return new IntegerInputConstraint
                {
                    NumberType = NumberTypes.NonnegativeNumber
                };
            }
        }
        /// <summary>
        /// 获取一个非正整数输入约束
        /// </summary>
        public static IntegerInputConstraint NonpositiveInteger
        {
            get
            {
                // Completes the integer set with NonpositiveNumber; the trailing comma in the
                // initializer has no effect.
                return new IntegerInputConstraint
                {
                    NumberType = NumberTypes.NonpositiveNumber,
                };
            }
        }

        /// <summary>
        /// 获取一个通用浮点数输入约束
        /// </summary>
        public static DoubleInputConstraint Double
        {
            get
            {
                // The double properties mirror the integer set one for one, using
                // DoubleInputConstraint with the same NumberTypes values and again creating a new
                // object per read.
                return new DoubleInputConstraint
                {
                    NumberType = NumberTypes.Number
                };
            }
        }
        /// <summary>
        /// 获取一个正浮点数输入约束
        /// </summary>
        public static DoubleInputConstraint PositiveDouble
        {
            get
            {
                return new DoubleInputConstraint
                {
                    NumberType = NumberTypes.PositiveNumber
                };
            }
        }
        /// <summary>
        /// 获取一个负浮点数输入约束
        /// </summary>
        public static DoubleInputConstraint NegativeDouble
        {
            get
            {
                return new DoubleInputConstraint
                {
                    NumberType = NumberTypes.NegativeNumber
                };
            }
        }
        /// <summary>
        /// 获取一个非负浮点数输入约束
        /// </summary>
        public static DoubleInputConstraint NonnegativeDouble
        {
            get
            {
                return new DoubleInputConstraint
                {
                    NumberType = NumberTypes.NonnegativeNumber
                };
            }
        }
        /// <summary>
        /// 获取一个非正浮点数输入约束
        /// </summary>
        public static DoubleInputConstraint NonpositiveDouble
        {
            get
            {
                return new DoubleInputConstraint
                {
                    NumberType = NumberTypes.NonpositiveNumber,
                };
            }
        }

        /// <summary>
        /// 一个无约束输入约束
        /// </summary>
        public static readonly InputConstraint Unconstraint = new InputUnconstraint();
    }
}
