/*
 * Benchmarks four loops of 100,000 iterations inside an endless coroutine, pausing one second
 * between loops. The loops set a Transform's position, assign a local Vector3, assign it and then
 * set x through Mathf.Abs, and do the same with an inline sign check. SubThread writes to the two
 * protected number fields until _isPlaying becomes false, which OnDisable and OnDestroy set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using UnityEngine;

public class threadTest : MonoBehaviour
{
    public Transform tf;
    public int threadCount;
    private Thread[] threads;

    private MySecurityInt _val;
    private MySecurityFloat _fval;

    private bool _isPlaying;

    private IEnumerator Start() {
        Vector3[] findVec = new Vector3[] {
            new Vector3(500, 10),
            new Vector3(450, 10),
            new Vector3(400, 10),
            new Vector3(350, 10),
            new Vector3(300, 10)
        };
        // The loop never exits on its own; the coroutine ends only when Unity stops it, for
        // example when the object is disabled or destroyed.
        while (true)
        {
            Vector3 a = new Vector3(1, 10);
            Vector3 b = new Vector3(100, 10);
            Vector3 myPos = new Vector3(300, 10);
            Stopwatch sw = new Stopwatch();

            sw.Start();
            for (int i = 0; i < 100000; i++) {
                // Alternating between a and b makes every assignment change the position, so each
                // iteration really moves the transform.
                tf.position = (i % 2 == 0) ? a : b;
            }
            sw.Stop();
            print("int add Consume Tick = " + sw.ElapsedTicks);

            yield return new WaitForSeconds(1f);
            sw = new Stopwatch();

            sw.Start();
            Vector3 resultVec;
            for (int i = 0; i < 100000; i++) {
                resultVec = (i % 2 == 0) ? a : b;
            }
            sw.Stop();
            print("long add Consume Tick = " + sw.ElapsedTicks);

            yield return new WaitForSeconds(1f);
            sw = new Stopwatch();

            sw.Start();
            for (int i = 0; i < 100000; i++) {
                resultVec = (i % 2 == 0) ? a : b;
                resultVec.x = Mathf.Abs(-5f);
            }
            sw.Stop();
            print("Abs add Consume Tick = " + sw.ElapsedTicks);

            yield return new WaitForSeconds(1f);

            float x = -5;
            sw = new Stopwatch();

            sw.Start();
            for (int i = 0; i < 100000; i++) {
                resultVec = (i % 2 == 0) ? a : b;
                // x is -5, so x < 0 holds and the expression yields 5, the same value that
                // Mathf.Abs(-5f) gives in the loop above.
                resultVec.x = x < 0 ? -x : x;

            }
            sw.Stop();
            print("myAbs add Consume Tick = " + sw.ElapsedTicks);
        }
    }

    void OnDisable() {
        // Clearing the flag here and in OnDestroy ends SubThread's loop after its current sleep of
        // about 5 ms.
        _isPlaying = false;
    }

    void OnDestroy() {
        _isPlaying = false;
    }

    void SubThread(int val) {
        int j = 0;
        while (_isPlaying) {
            Thread.Sleep(5);
            // j grows on every pass, so with val 3 the stored values run 0, 3, 6 and so on; once
            // val * j passes int.MaxValue the unchecked product wraps.
            _fval.Value = val * j;
            _val.Value = val * j;
            j++;
        }
    }
    
    void Update() {
    }
}
