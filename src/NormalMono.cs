/*
 * Baseline test component running the same trivial sum from Unity's own Update.
 */
using CALVITIA.DotNetClient;
using QuariTro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NormalMono : MonoBehaviour
{
	private void Update()
	{
		var left = 0;
		var right = 0;

		var total = left + right;
	}
}
