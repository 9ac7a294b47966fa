/*
 * Keeps screens as a stack in a linked list. Pushing activates a view, parents it under the canvas
 * and calls its push hook. Popping removes the top view, calls its pop hook, destroys it and
 * notifies the newly exposed view.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sunflower
{

    public class ViewController : MonoBehaviour
    {

        public Canvas canvas;
        
        LinkedList<ViewBase> _views = new LinkedList<ViewBase>();

        /// <summary>
        /// 视图一个个压进来
        /// </summary>
        public void PushView(ViewBase view)
        {
            view.gameObject.SetActive(true);

            _views.AddLast(view);
            view.ViewController = this;
            // Passing false keeps the view's local position, rotation and scale rather than its
            // world placement.
            view.transform.SetParent(canvas.transform, false);

            view.OnViewPushed();
        }

        /// <summary>
        /// 一个个弹出来
        /// </summary>
        public void PopView()
        {
            // Popping an empty stack does nothing.
            if (_views.Count > 0)
            {
                ViewBase poppedView = _views.Last.Value;
                _views.RemoveLast();
                poppedView.OnViewPopped();
                Destroy(poppedView.gameObject);

                if (_views.Count > 0)
                {
                    ViewBase lastView = _views.Last.Value;
                    lastView.OnViewEmerged();
                }
            }
        }
    }


}
