using UnityEngine;

/// <summary>
/// アタッチされるゲームオブジェクトが所属する管理クラスを示すインターフェース
/// </summary>
public interface IRegisteredComponent {
	/// <summary>
	/// 所属している管理クラスのタイプを返します
	/// </summary>
	/// <returns>所属クラスのタイプ</returns>
	System.Type GetRegisteredComponentBaseClassType();
}
