/*
 * Once per timer cycle, moves every item held by InputNode's output into this node's own stored
 * list, keeping earlier stored items in front.
 */
using System.Collections.Generic;
using UnityEngine;
using EvlaLio.TimerAPI;
namespace EvlaLio.FactorySystem
{
    public class Store : MonoBehaviour,IFactoryNode
    {
        public FactoryNodeInterface _store;
        public List<FactoryNodeInterface> inputs => null;
        public FactoryNodeInterface output => _store;
        public FactoryNodeInterface store => null;
        public bool canWork => GetCanWork();
        public IFactoryNode InputNode;
        public EITimer workingTimer = new EITimer
        {
            maxCountTime = 3f
        };

        /// <summary>
        /// InputNode must be assigned, as canWork reads it each frame; Work runs on the first frame
        /// the timer is idle while input has items, then the 3 second timer restarts, so transfers
        /// are at least that far apart.
        /// </summary>
        private void Update()
        {
            if (!canWork)
                return;
            if (workingTimer.isTimerRuning)
            {
                workingTimer.ActCount(Time.deltaTime);
            }
            else
            {
                Work();
                workingTimer.ActRestartCount();

            }


        }
        void Work()
        {
            var itemData = InputNode.output.itemDatas;
            // Clearing the input makes canWork false until the input node is refilled.
            InputNode.output.itemDatas = null;
            // The items already stored stay, ahead of those taken from InputNode; output is
            // _store, so it is refilled with both right after clearing it.
            if (_store.itemDatas)
                itemData.items.InsertRange(0, _store.itemDatas.items);
            _store.itemDatas = null;
            output.itemDatas = itemData;
        }
        public bool GetCanWork()
        {
            return InputNode.output.itemDatas;
        }
        

    }
}
