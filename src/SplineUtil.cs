/*
 * Holds helpers for splines. They clamp or wrap an index into 0..len-1, and they map a position
 * along a spline of length len back into range according to the wrap mode.
 */
using UnityEngine;

public class SplineUtil {
	/// <summary>
	/// This keeps the index inside 0..len-1; for example, with len 4, -2 gives 0 and 9 gives 3.
	/// </summary>
	static public int ClampIndex(int idx, int len) {
		if (idx < 0) {
			idx = 0;
		} else if (idx > len - 1) {
			idx = len - 1;
		}
        return idx;
	}

	static public int WrapIndex(int idx, int len) {
		if (idx < 0) {
			// The remainder keeps the sign of idx, so len is added to it, and a remainder of 0
			// wraps back to 0. With len 5, -2 gives 3 and -5 gives 0.
			idx = (len + (idx % len)) % len;
		} else if (idx >= (len - 1)) {
			// An index of exactly len - 1 is left as it is, and larger ones wrap; with len 5, 7
			// gives 2.
			idx = idx % len;
		}
		return idx;
	}
	
	static public float WrapPosition(BaseSpline.SplineWrapMode wrapmode, float pos, float len) {
		switch (wrapmode) {	
		case BaseSpline.SplineWrapMode.Loop:
			if (pos < 0) {
				// Loop and Repeat shift by whole lengths. With len 10, -3 gets one length added
				// and becomes 7, and 25 gets two lengths removed and becomes 5.
				int looped = (int)(-pos / len) + 1;
				pos += (looped * len);				
			} else if (pos >= len) {			
				int looped = (int)(pos / len);
				pos -= (looped * len);				
			} 
			break;
			
		case BaseSpline.SplineWrapMode.PingPong:
			if (pos < 0) {
				// count is the number of lengths crossed: even counts shift and odd counts mirror.
				// With len 10, -3 gives count 1 and becomes 10 - 7 = 3, and 13 becomes 10 - 3 = 7.
				int count = (int)(-pos / len) + 1;
				if (count % 2 == 0) {
					pos += (count * len);
				} else {
					pos = len - (pos + (count * len));
				}
			} else if (pos >= len) {			
				int count = (int)(pos / len);
				if (count % 2 == 0) {
					pos -= (count * len);
				} else {
					pos = len - (pos - (count * len));					
				}
			} 
			break;
			
		case BaseSpline.SplineWrapMode.Repeat:
			if (pos < 0) {
				int looped = (int)(-pos / len) + 1;
				pos += (looped * len);				
			} else if (pos >= len) {			
				int looped = (int)(pos / len);
				pos -= (looped * len);				
			} 
			break;

		case BaseSpline.SplineWrapMode.Once:
			// Once clamps the position to 0..len without wrapping.
			if (pos < 0) {
				pos = 0;
			} else if (pos > len) {
				pos = len;				
			}
			break;	
		}
		return pos;
	}
}
