/*
 * Test load for the pre-awake scheduler: each PreAwake call does deliberately slow work and logs
 * the start and end frame and the elapsed milliseconds. The work is one round of creating and
 * destroying GameObjects followed by finding the 100,000th prime by trial division.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class VeryExpensiveScript : MonoBehaviour, IPreAwake
{
	public void Slow()
	{
		var watch = new Stopwatch();
		watch.Start();
		
		Debug.Log($"Started calling expensive method on {gameObject.name} in frame {Time.frameCount}", this);
		
		FindPrimeNumber(100000);
		
		watch.Stop();
		Debug.Log($"Finished expensive method on {gameObject.name} in frame {Time.frameCount}. Took {watch.ElapsedMilliseconds} ms", this);
	}

	/// <summary>
	/// Returns the nth prime: a counts up from 2 and is tested by divisors up to its square root.
	/// For n = 3, primes 2, 3 and 5 are counted, the loop exits with a = 6, and the method returns
	/// 5. For n ≤ 0 it returns 1.
	/// </summary>
	public long FindPrimeNumber(int n)
	{
		var count = 0;
		long a = 2;
		ExpensiveUnityMethod();
		while (count < n)
		{
			long b = 2;
			var prime = 1;// to check if found a prime
			while (b * b <= a)
			{
				if (a % b == 0)
				{
					prime = 0;
					break;
				}
				b++;
			}
			if (prime > 0)
			{
				count++;
			}
			a++;
		}
		return (--a);
	}

	public void ExpensiveUnityMethod()
	{
		var count = 10000;
		var list = new List<GameObject>();
		
		for (var i = 0; i < count; i++)
		{
			list.Add(new GameObject($"G_{i}"));
		}
		for (var i = count-1; i >= 0; i--)
		{
			// Destroy is deferred until the end of the frame, so all 10,000 objects exist until
			// then.
			Destroy(list[i]);
		}
		
		for (var i = 0; i < count; i++)
		{
			list = new List<GameObject>();
		}
		
		list.Clear();
	}

	
	/// <summary>
	/// Always reports true, whatever the call count.
	/// </summary>
	public bool PreAwake(int callcount)
	{
		Slow();
		return true;
	}
}
