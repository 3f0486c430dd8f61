/*
 * Configures the splicing puzzle for Level7 with brain, nerve and spinalcord, and adds a
 * first-time guide. Start runs the base setup, sets the brain part as the guide target and checks
 * the guide. CheckNewbieGuid shows or hides NewbieGuideMask and, when it is shown, has NewbieGuide
 * animate a drag from the first item to the target. Starting any drag hides the finger and closes
 * the guide, and PuzzleEnd runs the check again.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace NervousSystem
{
    public class SplicingUI : SplicingUIBase
    {
        #region 食物拼合游戏事件
        //新手向导的目标零件
        Transform curTarget;
        // Use this for initialization
        void Start()
        {
            // The base setup has to come first because bodyRoot and itemsParent are used below.
            base.Start();

            // Set only here, so every later guide check points at brain.
            curTarget = bodyRoot.Find("brain");
            CheckNewbieGuid();
        }

        protected override string[] GetPuzzleNames()
        {
            return new string[] { "brain", "nerve", "spinalcord" };
        }

        protected override string GetLevelFolderName()
        {
            return "Level7";
        }

        protected override Sprite GetIconSprite(int idx)
        {
            string levelName = GetLevelFolderName();
            if (levelName == null)
            {
                return null;
            }
            // An entry of spinalcord gives Level7/UI/Splicing/Tool_spinalcord.
            string path = levelName + "/UI/Splicing/Tool_";

            path += bodyDepartment[idx];
            return Resources.Load<Sprite>(path);
        }
        #endregion

        private void CheckNewbieGuid()
        {
            GameObject popupCanvas = GameObject.Find("PopupCanvas");
            Transform mask = popupCanvas.transform.Find("NewbieGuideMask");
            //新手向导
            if (NewbieGuide.instance.IsNewbieGuided()) {
                mask.gameObject.SetActive(false);
            }
            else
            {
                mask.gameObject.SetActive(true);
                Transform mask2 = mask.Find("mask2");
                // mask2's height is divided by 100 times the canvas x scale: a scale of 0.01
                // leaves it at 1, and a scale of 0.005 doubles it.
                float scale = popupCanvas.transform.localScale.x * 100;
                mask2.transform.localScale = new Vector3(1, 1 / scale, 1);

                // The guide starts from whichever item is first under itemsParent at the time of
                // each check.
                Transform firstItem = itemsParent.GetChild(0);

                Vector3 firstItemPos = firstItem.TransformPoint(Vector3.zero);

                // Both end points are converted into bodyRoot's local space, as Drag expects.
                Vector3 dragFrom = bodyRoot.transform.InverseTransformPoint(firstItemPos);

                Vector3 dragTo = bodyRoot.transform.InverseTransformPoint(curTarget.position);
                NewbieGuide.instance.Drag(bodyRoot, dragFrom, dragTo);
            }

 
        }

        public override void OnPrevBeginDrag(UGUIDrag drag, PointerEventData data)
        {
            base.OnPrevBeginDrag(drag, data);

            NewbieGuide.instance.HideFinger();
            NewbieGuide.instance.CloseNewbieGuided();
        }




        protected override void PuzzleEnd()
        {
            base.PuzzleEnd();

            CheckNewbieGuid();
        }
    }
}
