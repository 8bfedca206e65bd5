/*
 * Runs a one-shot cut mode: StartCut blocks card movement and shows a panel, the next click or
 * touch is raycast against the UI, and the first hit belonging to a NumberCard is passed to the
 * game manager's Act_Cut. Any click ends the mode, whether or not it hit a card.
 */
using System.Collections.Generic;
using UnityEngine;
using EvlaLio.SubGames.Sub2048;
using UnityEngine.EventSystems;
namespace EvlaLio.Games.YI2048
{
    public class CutCardButton : MonoBehaviour
    {
        GameManager _manager;
        public GameManager manager
        {
            // Resolves the manager lazily, initialising a GameManager found in the scene if the
            // singleton is not set yet, then caching it.
            get
            {
                if (GameManager.instance == null)
                {
                    FindObjectOfType<GameManager>().SingletonInit();
                }
                if (_manager == null)
                {
                    _manager = GameManager.instance;
                }
                return _manager;
            }
            set => _manager = value;
        }
        public GameObject cuttingPanel;
        public bool isCutting;
        private void Start()
        {

            cuttingPanel?.SetActive(false);
        }
        void Update()
        {
            if (isCutting)
            {
                if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
                {
                    // 获取点击位置

                    Vector3 pos = Input.mousePosition;

                    PointerEventData pointer = new PointerEventData(EventSystem.current);

                    pointer.position = new Vector2(pos.x, pos.y);
                    // 获取检测到的UI对象

                    List <RaycastResult> result = new List<RaycastResult>();
                    EventSystem.current.RaycastAll(pointer, result);
                    Debug.Log("result count" + result.Count);

                    // 遍历检测到的对象
                    foreach (RaycastResult item in result)
                    {
                        // GetComponentInParent lets a hit on any child graphic of a card select
                        // that card; only the first such hit is used.
                        NumberCard card = item.gameObject.GetComponentInParent<NumberCard>();
                        if (card != null)
                        {
                            this.ConfirmCut(card);
                            break;
                        }
                    }
                    EndCut();

                }

            }
        }

        public async void StartCut()
        {
            if(!manager.GetCanCut()) return;
                // Arming cut mode only after the frame ends keeps the press that triggered
                // StartCut from being read as a pick in this frame's Update.
                await new WaitForEndOfFrame();
            manager.manager2048.isCardMoving = true;
            Debug.Log("开除员工中,不可移动");

            isCutting = true;
            cuttingPanel?.SetActive(true);
        }
        public void ConfirmCut(MergableCard cutCard)
        {
            manager.Act_Cut(cutCard);
            EndCut();
        }
        public void EndCut()
        {
            isCutting = false;
            manager.manager2048.isCardMoving = false;
            Debug.Log("开除员工结束,可移动");
            cuttingPanel?.SetActive(false);
        }


    }
}
