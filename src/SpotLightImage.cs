/*
 * Frames a spotlight rectangle using a center piece and four surrounding pieces that cover the
 * rest of the camera view. SetCam must run first. It stores the camera and, if the center has an
 * NGUI UIWidget, switches to a mode where only the center widget is moved and resized. StaticMove
 * places the frame at once. AnimateMove eases position and size 10% per step toward the target and
 * can deactivate the object when done.
 */
using UnityEngine;
using System.Collections;

public class SpotLightImage : MonoBehaviour
{
	[SerializeField] private	Transform 							center;
	[SerializeField] private	Transform 							left;
	[SerializeField] private	Transform 							right; 
	[SerializeField] private	Transform 							top; 
	[SerializeField] private	Transform 							bottom;
	private 					Camera								uiCam;
	private						bool								isNGUI;
	private 					UIWidget							centerWidget;
	private 					Coroutine 							anim;

	public void SetCam(Camera cam)
	{
		uiCam = cam;
		// Half the view width is the orthographic size times the aspect ratio: 22.5 at 1920x1080
		// gives 40, so top and bottom get an x scale of 640.
		float horSize = cam.orthographicSize * (float)cam.pixelWidth / (float)cam.pixelHeight;
		top.localScale = Vector3.right * horSize * 16f;
		bottom.localScale = Vector3.right * horSize * 16f;

		centerWidget = center.GetComponent<UIWidget>();
		if(centerWidget != null)
		{
			isNGUI = true;
			left.localScale = Vector3.one;
			right.localScale = Vector3.one;
			top.localScale = Vector3.one;
			bottom.localScale = Vector3.one;
		}
	}

	public void AnimateMove(Vector3 pos, Vector3 size, bool isDisableInEnd=false)
	{
		if(uiCam == null) return;
		
		gameObject.SetActive(true);
		if(anim != null) StopCoroutine(anim);
		anim = StartCoroutine(Animate(pos, size, isDisableInEnd));
	}

	public void StaticMove(Vector3 pos, Vector3 size)
	{
		if(uiCam == null) return;
		
		gameObject.SetActive(true);
		if(anim != null) StopCoroutine(anim);
		if(isNGUI) SetNGUIRect(pos, size);
		else SetRect(pos, size);
	}

	private void SetRect(Vector3 pos, Vector3 size)
	{
		// 위치 계산
		center.localPosition = pos;
		center.localScale = size;
		// Half extents are the scale times 4, so a scale of 2 puts the left and right pieces 8
		// units from pos.
		float horRadius = center.localScale.x * 4f;
		float verRadius = center.localScale.y * 4f;
		left.localPosition = pos + (Vector3.left * horRadius);
		right.localPosition = pos + (Vector3.right * horRadius);
		top.localPosition = Vector3.up * (verRadius + pos.y);
		bottom.localPosition = (Vector3.up * pos.y) + (Vector3.down * verRadius);
		
		// 값 계산
		float orthoSize, ratio, horSize;
		if(uiCam == null) // 에디터 상에서는
		{
			orthoSize = 22.5F;
			ratio = 1.7777778F;
			horSize = orthoSize * ratio;
		}
		else
		{
			orthoSize = uiCam.orthographicSize;
			ratio = (float)uiCam.pixelWidth / (float)uiCam.pixelHeight;
			horSize = orthoSize * ratio;
		}

		// 사이즈 바꿔줌 : 좌표는 캠의 피벗이 센터라서
		float topScale = (orthoSize - top.localPosition.y) * 8f;
		Vector3 scale = top.localScale;
		scale.y = topScale;
		top.localScale = scale;
		float botScale = (orthoSize + bottom.localPosition.y) * 8f;
		scale = bottom.localScale;
		scale.y = botScale;
		bottom.localScale = scale;
		float leftScale = (horSize + left.localPosition.x) * 8f;
		scale = left.localScale;
		scale.x = leftScale;
		// Side pieces match the center's height, at 64 per scale unit.
		scale.y = center.localScale.y * 64f;
		left.localScale = scale;
		float rightScale = (horSize - right.localPosition.x) * 8f;
		scale = right.localScale;
		scale.x = rightScale;
		scale.y = center.localScale.y * 64f;
		right.localScale = scale;
	}

	private void SetNGUIRect(Vector3 pos, Vector2 size)
	{
		center.localPosition = pos;
		centerWidget.localSize = size;
	}

	private IEnumerator Animate(Vector3 pos, Vector3 size, bool isDisableInEnd)
	{
		Vector3 targetPos = Vector3.zero, targetSize = Vector3.zero, centerSize = Vector3.zero;
		while(true)
		{
			targetPos = Vector3.Lerp(center.localPosition, pos, 0.1F);
			float sizeDistance;
			bool isSizeOk;
			if(isNGUI)
			{
				yield return new WaitForEndOfFrame();
				targetSize = Vector3.Lerp(centerWidget.localSize, size, 0.1F);
				SetNGUIRect(targetPos, targetSize);
				centerSize = centerWidget.localSize;
				sizeDistance = Vector3.Distance(size, centerSize);
				isSizeOk = (sizeDistance < 20F);
			}
			else
			{
				targetSize = Vector3.Lerp(center.localScale, size, 0.1F);
				SetRect(targetPos, targetSize);
				centerSize = center.localScale;
				sizeDistance = Vector3.Distance(size, centerSize);
				isSizeOk = (sizeDistance < 0.1F);
				yield return new WaitForFixedUpdate();
			}
			
			// Stops within 0.5 of the target position once the size is close (within 20 for
			// widgets, 0.1 for scales). Each step covers 10% of the remaining gap, so a gap of 100
			// becomes 90, then 81.
			if(Vector3.Distance(pos, center.localPosition) < 0.5F && isSizeOk)
				break;
		}
		anim = null;
		if(isDisableInEnd)
			gameObject.SetActive(false);
	}
}
