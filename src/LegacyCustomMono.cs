/*
 * Test component that registers with its base class in OnEnable, unregisters in OnDisable, and
 * runs the same trivial sum in MyUpdate.
 */
using CALVITIA.DotNetClient;
using QuariTro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LegacyCustomMono : FixedUpdateBase
{
	public LegacyCustomMono() { }

	public override void MyUpdate()
	{
		var left = 0;
		var right = 0;

		var total = left + right;
	}

	private void OnEnable()
	{
		AddUpdate();
	}

	private void OnDisable()
	{
		DelUpdate();
	}
}
