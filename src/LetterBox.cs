/*
 * On screens narrower than about 16:9, adds top and bottom letterbox bars and keeps them across
 * scene loads; on wider screens it destroys itself. The bars' size and position come from the
 * camera's orthographic size and the screen aspect.
 */
using UnityEngine;

/// <summary>
/// 카메라 비율용 레터 박스
/// </summary>
public class LetterBox : MonoBehaviour
{
	[SerializeField] private Camera cam;
	[SerializeField] private SpriteRenderer topLetterBox;
	[SerializeField] private SpriteRenderer bottomLetterBox;

	void Start()
	{
		float width = Screen.width;
		float height = Screen.height;

		var p = width / height;

		Debug.Log(p);

		//18:9 = 2.0 = DestroyMySelf
		if (p > 1.77f)
		{
			GameObject.Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);


		var orthograpicSize = cam.orthographicSize;
		var letterWidthPixel = orthograpicSize * p * 2; // 카메라 넓이
		// Half the height of a 16:9 view of that width; for a width of 20, 20 * 1080 / 1920 / 2 =
		// 5.625.
		var letterHeightPixel = letterWidthPixel * 1080/1920 / 2; // 카메라 넓이의 16:9 기준 카메라 높이의 반

		var backgroundScale = Vector3.one * letterWidthPixel / 32; // 320x320 size = 10m

		topLetterBox.transform.localScale = backgroundScale;
		bottomLetterBox.transform.localScale = backgroundScale;

		topLetterBox.transform.localPosition = new Vector3(0, letterHeightPixel + 1.5f * backgroundScale.y, 10f);
		bottomLetterBox.transform.localPosition = new Vector3(0, -letterHeightPixel - 1.5f * backgroundScale.y, 10f);
	}
}
