using System;
using System.Windows.Controls;

namespace CA301UI
{
    /// <summary>
    /// 画面(ビュー)の共通インターフェース
    /// </summary>
    public interface IView
    {
        /// <summary>表示終了イベント</summary>
        event EventHandler ShowCompleted;

        /// <summary>非表示終了イベント</summary>
        event EventHandler HideCompleted;

        /// <summary>ビューを表示する</summary>
        void Show();

        /// <summary>ビューを非表示にする</summary>
        void Hide();

        /// <summary>ビューへ値を通知する</summary>
        void SetData();

        /// <summary>ビューのUserControlを取得する</summary>
        UserControl GetControl();
    }
}
