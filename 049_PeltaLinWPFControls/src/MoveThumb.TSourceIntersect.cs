/*
 * Holds one drag candidate for MoveThumb: the child, its thumb, its panel-relative bounds, the
 * overlap rectangle and the sort index it was given. It compares by overlap area so that Max() can
 * pick the most-covered child.
 */
using System.Windows;
using System;
using System.Windows.Controls;

namespace PeltaLin.WPFControls {
    /// <summary>
    /// 交叉元素
    /// </summary>
    public class IntersectElement : IComparable {
        public Rect ElementBounds {
            get;
            set;
        }
        /// <summary>
        /// 用来相交的
        /// </summary>
        public Rect IntersectsBounds {
            get;
            set;
        }
        /// <summary>
        /// 交移动的元素
        /// </summary>
        public FrameworkElement Element {
            get;
            set;
        }
        /// <summary>
        /// 移动滑块
        /// </summary>
        public MoveThumb MoveThumb {
            get;
            set;
        }
        /// <summary>
        /// 索引
        /// </summary>
        public int Index {
            get;
            set;
        }
        /// <summary>
        /// 比较函数
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj) {
            // Compares by intersection area only: a 50×30 overlap (1500) ranks above a 40×30 one
            // (1200), and equal areas return 0. A null argument throws NullReferenceException, and
            // an object of another type throws InvalidCastException.
            IntersectElement target = (IntersectElement)obj;
            var selfSize = this.IntersectsBounds.Width * this.IntersectsBounds.Height;
            var targetSize = target.IntersectsBounds.Width * target.IntersectsBounds.Height;

            if (selfSize > targetSize) {
                return 1;
            }
            else if (selfSize < targetSize) {
                return -1;
            }
            else {
                return 0;
            }
        }
    }
}
