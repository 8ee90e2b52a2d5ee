using UnityEngine;

/// <summary>
/// 수학 관련 메서드를 사용하는 매니지먼트 입니다.
/// </summary>
public static class MyMathManager {
	/// <summary>
	/// sin함수 배열입니다.
	/// 0~90도 만 표시합니다
	/// </summary>
	private static float[] sin;

	/// <summary>
	/// sin함수 배열을 생성합니다.
	/// </summary>
	public static void SetTrigonometric() {
		if (sin != null)
			return;

		// 91 entries cover whole degrees 0 through 90, which is enough to mirror into every
		// quadrant.
		sin = new float[91];

		for (int i = 0; i < 91; i++) {
			sin[i] = Mathf.Sin(i * 0.017453292f);/*degree to radian*/
		}
	}

	/// <summary>
	/// 사인 함수를 반환합니다
	/// </summary>
	/// <param name="degAngle">0~360 단위의 degree(각도) 값을 받습니다</param>
	public static float Sin(float degAngle) {
		//180보다 큰 값은 360도 감소시킨 값으로 재설정 합니다
		if (degAngle > 180f)
			degAngle -= 360f;
			//-180보다 작은 값은 360도 증가시킨 값으로 재설정 합니다
		else if (degAngle < -180f)
			degAngle += 360f;

		// Angles are truncated toward zero, so 45.9 reads sin[45]; one wrap only, so input must
		// lie within -540 to 540.
		if (degAngle < -90f) {
			return -sin[(180 + (int)degAngle)];
		}
		else if (degAngle < 0) {
			return -sin[-(int)degAngle];
		}
		else {
			if (degAngle < 90)
				return sin[(int)degAngle];

			// For 90 to 180 this uses sin(180 - x), e.g. 150 reads sin[30].
			return sin[(180 - (int)degAngle)];
		}
	}

	/// <summary>
	/// 코사인 함수를 반환합니다
	/// </summary>
	/// <param name="degAngle">0~360 단위의 degree(각도) 값을 받습니다</param>
	public static float Cos(float degAngle) {
		// Adding 90 can push the input past 180, which Sin wraps once.
		return Sin(degAngle + 90);
	}
}
