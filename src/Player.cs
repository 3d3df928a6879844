using UnityEngine;

namespace Assets.Scripts.Game.Core
{
    //玩家数据
    public class Player : MonoBehaviour
    {
        public static Player inst = null;

        //本局分数
        private int _score;

        void Awake()
        {
            inst = this;
        }

        public int GetScore()
        {
            return _score;
        }

        //每次转弯加一分
        public void AddScore()
        {
            _score++;
        }

        public void Clear()
        {
            _score = 0;
        }

        public int GetMaxScore()
        {
            return PlayerPrefs.GetInt("maxScore", 0);
        }

        // Saved only when higher than the best so far.
        public void SetMaxScore(int score)
        {
            if (score > GetMaxScore())
            {
                PlayerPrefs.SetInt("maxScore", score);
            }
        }

        //选中的小车模型
        public int GetSelectModelId()
        {
            return PlayerPrefs.GetInt("selectModelId", 0);
        }

        // A player is new until a best score is saved.
        public bool IsShowTeach()
        {
            return GetMaxScore() == 0;
        }
    }
}
