/*
 * Base for screens on a ViewController stack. It holds the back-reference the controller sets on
 * push, plus virtual hooks the controller calls on push, on pop and when a view is exposed again.
 */
using UnityEngine;

namespace Sunflower
{

    public class ViewBase : MonoBehaviour
    {
        public ViewController ViewController { set; get; }

        /// <summary>
        /// Does nothing when no controller is set; otherwise it pops whichever view is on top.
        /// </summary>
        public void Pop()
        {
            if(ViewController != null)
            {
                ViewController.PopView();
                return;
            }
        }

        /// <summary>
        /// 当Pop出该界面的时候,会执行该方法
        /// </summary>
        public virtual void OnViewPopped()
        {
        }

        /// <summary>
        /// 当该页面Pop之后,将自己露出来的时候,会执行该方法
        /// </summary>
        public virtual void OnViewEmerged()
        {
        }

        /// <summary>
        /// 当Push进来,该界面初始化的时候被执行
        /// </summary>
        public virtual void OnViewPushed()
        {
        }
    }

}
