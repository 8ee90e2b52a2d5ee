/*
 * Produces pseudo-random ints from a 16-word state seeded only by the second constructor argument.
 * Each draw advances the state by one WELL512-style step.
 */
using UnityEngine;


public class MyRan{

	private ulong[] state;
	private uint	index = 0;

	public MyRan(int oriSeed_, int seed)
	{
		state = new ulong[16];
		for (int i = 0; i < 16; ++i)
		{
			state[i] = (ulong)(seed * i);
		}
	}
	
	private ulong WELLRNG512()
	{
		ulong a, b, c, d;

		a = state[index];
		c = state[(index + 13) & 15];
		b = a ^ c ^ (a << 16) ^ (c << 15);
		c = state[(index + 9) & 15];
		c ^= (c >> 11);
		a = state[index] = b ^ c;
		d = a ^ ((a << 5) & 0xDA442D24UL);
		index = (index + 15) & 15;
		a = state[index];
		state[index] = a ^ b ^ d ^ (a << 2) ^ (b << 18) ^ (c << 28);
		return state[index];
	}
	
	public int Ran(int min, int max)
	{
		int a = max - min;
		if( a == 0){ return min;}
		ulong c = WELLRNG512();
		// The result lies in [min, max) when max > min. For example, Ran(0, 100) takes the step
		// output's low 32 bits, makes them non-negative and keeps the remainder 0 to 99.
		return min + System.Math.Abs((int)c) % a;
	}
	
}
