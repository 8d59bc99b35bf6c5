using System;

namespace CA301UI
{
    /// <summary>
    /// トランザクション先画面を通知する為の画面遷移引数クラス
    /// </summary>
    public class TransViewEventArgs : EventArgs
    {

        /// <summary>遷移先の画面フィールド</summary>
        private IView m_transView;        

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="transView">次画面</param>
        public TransViewEventArgs(IView transView)
        {
            this.m_transView = transView;
        }

        /// <summary>
        /// 遷移先の画面オブジェクト
        /// </summary>
        public IView TransView
        {
            get
            {
                return m_transView;
            }
            set
            {
                m_transView = value;
            }
        }
        
    }// public class TransViewEventArgs : EventArgs
}
