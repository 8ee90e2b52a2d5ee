/*
 * Update-manager test component whose UpdateTick override sums two zeros as a minimal per-frame
 * workload.
 */
using CALVITIA.DotNetClient;
using QuariTro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CustomMono : CALVITIAMonoBehaviour
{
	public CustomMono() { }

	public override void UpdateTick()
	{
		var left = 0;
		var right = 0;

		var total = left + right;
	}
}
