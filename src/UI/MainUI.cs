/*
 * Keeps the game screen's display flags, which ShowUI resets, and turns taps and the revive
 * dialog's buttons into GameManager, Car and Player calls. Each handler does something only while
 * the screen is shown.
 */
using Assets.Scripts.Game.Core;
using UnityEngine;

namespace Assets.Scripts.Game.UI
{
    /// <summary>
    /// The game screen: score, "tap to turn" tip and revive dialog, in their plainest form.
    /// </summary>
    public class MainUI : MonoBehaviour
    {
        public static MainUI inst = null;

        //界面是否显示
        public bool _isShow;
        //分数是否显示
        public bool _isShowScore;
        //新手提示是否显示
        public bool _isShowTeachTip;
        //复活对话框是否显示
        public bool _isShowFHDialog;

        void Awake()
        {
            inst = this;
        }

        public void ShowUI()
        {
            _isShow = true;
            _isShowScore = false;
            _isShowTeachTip = false;
            _isShowFHDialog = false;
        }

        public void HideUI()
        {
            _isShow = false;
        }

        public void ShowScoreUI()
        {
            _isShowScore = true;
        }

        public void ShowTeachTip()
        {
            _isShowTeachTip = true;
        }

        public void ShowFHDialog()
        {
            _isShowFHDialog = true;
        }

        //点击屏幕: 转弯, 加分, 加速
        public void OnClickScreen()
        {
            // Taps count only while the game runs. Each tap turns the car, adds one point and then
            // updates the speed.
            if (_isShow && GameManager.inst.IsRun())
            {
                Car.inst.SwitchDir();
                Player.inst.AddScore();
                Car.inst.UpdateSpeed();
                // The teaching tip hides on the first tap that counts.
                _isShowTeachTip = false;
            }
        }

        //复活
        public void OnClickFH()
        {
            if (_isShow && _isShowFHDialog)
            {
                // The dialog flag is cleared before FHGame, so a second revive does nothing until
                // the dialog is shown again.
                _isShowFHDialog = false;
                GameManager.inst.FHGame();
            }
        }

        //关闭复活对话框
        public void OnClickClose()
        {
            if (_isShow && _isShowFHDialog)
            {
                // Close leaves _isShowFHDialog set itself; only GameManager's call can change it.
                GameManager.inst.ShowGameOverDialog();
            }
        }
    }
}
