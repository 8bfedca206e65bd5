using System;
using UnityEngine;

namespace EvlaLio.TimerAPI
{
    /// <summary>
    /// A timer advanced by hand with ActCount. It counts up to maxCountTime, or down from it with
    /// useCountDown, and stops running when the time is up.
    /// </summary>
    [Serializable]
    public class EITimer
    {
        public float maxCountTime = 1f;
        public bool useCountDown;

        [SerializeField]
        private float _countTime;
        [SerializeField]
        private bool _isTimerRuning;

        /// <summary>
        /// 是否计时中，启动前为false
        /// </summary>
        public bool isTimerRuning
        {
            get
            {
                return _isTimerRuning;
            }
        }

        /// <summary>
        /// 计时值：正计时从0增加，倒计时从maxCountTime减少
        /// </summary>
        public float timerValue
        {
            get
            {
                return useCountDown ? maxCountTime - _countTime : _countTime;
            }
        }

        /// <summary>
        /// 进度 0..1
        /// </summary>
        public float timerValue_fill
        {
            get
            {
                if (maxCountTime <= 0)
                {
                    return 1;
                }
                return Mathf.Clamp01(_countTime / maxCountTime);
            }
        }

        public float timerValue_fill_revert
        {
            get
            {
                return 1 - timerValue_fill;
            }
        }

        /// <summary>
        /// 推进计时，时间到则停止
        /// </summary>
        public void ActCount(float deltaTime)
        {
            if (!_isTimerRuning)
            {
                return;
            }
            _countTime += deltaTime;
            if (_countTime >= maxCountTime)
            {
                _countTime = maxCountTime;
                _isTimerRuning = false;
            }
        }

        /// <summary>
        /// 回到起点并开始计时
        /// </summary>
        public void ActRestartCount()
        {
            _countTime = 0;
            _isTimerRuning = true;
        }
    }
}
