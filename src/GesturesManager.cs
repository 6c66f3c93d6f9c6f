/*
 * Turns Unity touch input into per-finger gesture records (tap, press, drag, swipe) and exposes
 * them through one static instance. Each Update clears the active list and routes every touch by
 * phase to the Set*FrameData methods. Those methods update positions, distances, velocities and
 * the gesture type in m_gestureData, indexed by fingerId. Fingers whose type ends above Uncertain
 * are listed in m_activeDataIndices. Public getters take an index into that list, not a fingerId,
 * so results hold for the current frame and only for indices below GesturesCount. Start must run
 * first, since it builds the arrays and converts inch thresholds to pixels.
 */
using UnityEngine;

public class GesturesManager : MonoBehaviour
{
	private void Start() 
	{
		// A second instance logs an error but still replaces m_instance, so the last
		// GesturesManager to run Start is the one Instance returns.
		if(null != m_instance) 
		{
			Debug.LogError("Please make sure that there is only one GesturesManager in the scene.");
		}
		
		m_instance = this;
		
		// Thresholds are converted once here; at 160 dpi, 0.19 inches gives 30.4 px for taps and
		// 2.0 in/s gives 320 px/s for swipes. Later dpi or field changes are not picked up.
		m_tapDistPx = InchesToPixels(m_tapDistInches);
		m_swipeVelocityPxPerSec = InchesToPixels(m_swipeVelocityInchesPerSec);
		
		// All three arrays are sized by m_maxTouches at Start, so changing m_maxTouches afterwards
		// does not resize them.
		m_gestureData = new GestureData[m_maxTouches];
		m_fingerCheckList = new bool[m_maxTouches];
		m_activeDataIndices = new int[m_maxTouches];
		m_numActiveIndices = 0;
		
		for( int i = 0; i < m_maxTouches; ++i ) 
		{
			m_gestureData[i].m_gestureType = GestureType.None;
		}
	}

	void Update()
	{
		// Clearing first means fingers not reported this frame keep false in the checklist and are
		// set to None by the final loop.
		ResetFingerChecklistAndActiveIndices();
		
		for(int i = 0; i < Input.touchCount; ++i)
		{
			int fingerId = Input.touches[i].fingerId;
			
			if(fingerId >= m_maxTouches)
			{
				continue;
			}
			
			if(Input.touches[i].phase != TouchPhase.Canceled)
			{
				m_fingerCheckList[fingerId] = true;
				// The finger is appended tentatively; the decrement below removes it again if its
				// gesture is still Uncertain or lower after this frame's update, so the next
				// finger overwrites that slot.
				m_activeDataIndices[m_numActiveIndices++] = fingerId;
				
				switch(Input.touches[i].phase)
				{
				case TouchPhase.Began:
					SetBeginFrameData(fingerId, Time.time, Input.touches[i].position);
					break;
					
				case TouchPhase.Stationary:
				case TouchPhase.Moved:
					SetCurrentFrameData(fingerId, Time.time, Input.touches[i].position);
					break;
					
				case TouchPhase.Ended:
					SetEndedFrameData(fingerId, Time.time, Input.touches[i].position);
					break;
				}
				
				if( m_gestureData[fingerId].m_gestureType <= GestureType.Uncertain )
				{
					--m_numActiveIndices;
				}
				
				continue;
			}
			
			// Canceled touches drop their gesture here and are not marked in the checklist, so the
			// final loop also sets them to None.
			SetGestureType(fingerId, GestureType.None);
		}
		
		for(int i = 0; i < m_fingerCheckList.Length; ++i)
		{
			if(m_fingerCheckList[i] == false)
			{
				SetGestureType(i, GestureType.None);
			}
		}
	}

	public int m_maxTouches = 4;
			
	public float m_tapDistInches = 0.19f;
	public float m_swipeVelocityInchesPerSec = 2.0f;
	public float m_pressTimeout = 0.1f;
	public float m_longTapThreshold = 1.5f;
	
	
	public const int INVALID = -1; 
	
	
	private static GesturesManager m_instance = null;
	
	private float m_tapDistPx; 
	private float m_swipeVelocityPxPerSec; 
	
	[System.Serializable]
	public struct GestureData
	{
		/// <summary>
		/// Only types that compare greater than Uncertain count as recognised gestures; None and
		/// Uncertain do not.
		/// </summary>
		public bool HasGesture { get{ return m_gestureType > GestureType.Uncertain; } }
		
		public bool IsPress { get{ return GestureType.Press == m_gestureType; } }
		
		public bool IsTap { get{ return GestureType.Tap == m_gestureType; } }
		
		public bool IsSwipe { get{ return GestureType.Swipe == m_gestureType; } }
		
		public bool IsDrag { get{ return GestureType.Drag == m_gestureType; } }
		
		public bool IsDragEnded { get{ return GestureType.DragEnded == m_gestureType; } }
		
		public float StartTime { get{ return m_beginTimestamp; } }
		
		public float PreviousTime { get{ return m_lastTimestamp; } }
		
		public float CurrentTime { get{ return m_currentTimestamp; } }
		
		public Vector2 StartPosition { get{ return m_beginPos; } }
		
		public Vector2 PreviousPosition { get{ return m_lastPos; } }
		
		public Vector2 Position { get{ return m_currentPos; } }
		
		public float DistanceToPreviousPosition { get{ return m_deltaDist; } }
		
		public float Distance { get{ return m_totalDist; } }
		
		public float Velocity { get{ return m_velocity; } }
		
		public float DistanceToPreviousPositionX { get{ return m_deltaDistX; } }
		
		public float DistanceX { get{ return m_totalDistX; } }
		
		public float VelocityX { get{ return m_velocityX; } }
		
		public float DistanceToPreviousPositionY { get{ return m_deltaDistY; } }
		
		public float DistanceY { get{ return m_totalDistY; } }
		
		public float VelocityY { get{ return m_velocityY; } }
		
		
		internal GestureType m_gestureType;
		
		internal float m_beginTimestamp;
		internal float m_lastTimestamp;
		internal float m_currentTimestamp;
		
		internal Vector2 m_beginPos;
		internal Vector2 m_lastPos;
		internal Vector2 m_currentPos;
		
		internal float m_deltaDist;
		internal float m_totalDist;
		internal float m_velocity;
		
		internal float m_deltaDistX;
		internal float m_totalDistX;
		
		internal float m_deltaDistY;
		internal float m_totalDistY;
		
		internal float m_velocityX;
		internal float m_velocityY;
	}
	
	private GestureData[] m_gestureData; 
	private bool[] m_fingerCheckList; 
	
	int m_numActiveIndices = 0;
	int[] m_activeDataIndices = null;

	/// <summary>
	/// Logs an error and returns null when no instance has run Start yet.
	/// </summary>
	public static GesturesManager Instance
	{
		get 
		{
			if(null == m_instance) 
			{
				Debug.LogError("GesturesManager instance is null. Make sure to attach a GesturesManager script to an active GameObject.");
			}
			
			return m_instance;
		}
	}
	
	/// <summary>
	/// activeDataIndex is a position in this frame's active list; any value at or past
	/// GesturesCount yields None.
	/// </summary>
	public GestureType GetGestureType( int activeDataIndex  )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return GestureType.None;
		}
		
		return m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_gestureType;
	}
	
	public int GesturesCount 
	{
		get 
		{ 
			return m_numActiveIndices;
		}
	}
	
	public int GetGestureCountOfType( GestureType type  )
	{
		int count = 0;

		for( int i = 0; i < m_numActiveIndices; ++i )
		{
			if( type == m_gestureData[ m_activeDataIndices[i] ].m_gestureType )
			{
				++count;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// The test is a bitwise AND, so type can combine several GestureType values; the first active
	/// finger sharing any bit wins. The result is an active-list index or INVALID.
	/// </summary>
	public int GetIndexForGestureTypes( GestureType type  )
	{
		for( int i = 0; i < m_numActiveIndices; ++i )
		{
			if( 0 != (type & m_gestureData[ m_activeDataIndices[i] ].m_gestureType ) )
			{
				return i;
			}
		}
		
		return INVALID;
	}
	
	/// <summary>
	/// The struct is returned by value, so edits to the result do not change the stored gesture.
	/// </summary>
	public GestureData? GetGestureOfType( GestureType type )
	{
		int index = GetIndexForGestureTypes( type );
		if( INVALID != index )
		{
			return m_gestureData[ m_activeDataIndices[ index ] ];
		}
		
		return null;
	}
	
	public bool HasGestures 
	{
		get 
		{ 
			return GesturesCount > 0; 
		}
	}
	
	public Vector2 GetPosition( int activeDataIndex  )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return Vector2.zero;
		}
		
		return m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_currentPos;
	}

	public float GetDeltaDistance( int activeDataIndex  )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return 0.0f;
		}
		
		return m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_deltaDist;
	}

	public float GetTotalDistance( int activeDataIndex  )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return 0.0f;
		}
		
		return m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_totalDist;
	}
	
	public float GetDeltaDistanceX( int activeDataIndex  )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return 0.0f;
		}
		
		return m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_deltaDistX;
	}
	
	public float GetTotalDistanceX( int activeDataIndex  )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return 0.0f;
		}
		
		return m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_totalDistX;
	}
	
	public float GetDeltaDistanceY( int activeDataIndex  )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return 0.0f;
		}
		
		return m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_deltaDistY;
	}
	
	public float GetTotalDistanceY( int activeDataIndex  )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return 0.0f;
		}
		
		return m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_totalDistY;
	}

	public float GetVelocity( int activeDataIndex  )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return 0.0f;
		}
		
		return m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_velocity;
	}

	public float GetVelocityX( int activeDataIndex  )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return 0.0f;
		}
		
		return m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_velocityX;
	}

	public float GetVelocityY( int activeDataIndex  )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return 0.0f;
		}
		
		return m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_velocityY;
	}

	/// <summary>
	/// The vector runs from the begin position to the current one; once a drag starts, the begin
	/// position is the one from the frame before the tap radius was crossed.
	/// </summary>
	public Vector2 GetDirection( int activeDataIndex  )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return Vector2.zero;
		}
		
		float dx = m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_totalDistX;
		float dy = m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_totalDistY;
		
		return new Vector2( dx, dy );
	}
	
	/// <summary>
	/// Picks the axis with the larger movement; ties go horizontal. For dx = 3, dy = -5, -dy
	/// exceeds dx, giving Down; with no movement at all (0, 0) the result is Left.
	/// </summary>
	public GestureMajorDirection GetMajorDirection( int activeDataIndex )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return GestureMajorDirection.None;
		}
		
		float dx = m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_totalDistX;
		float dy = m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_totalDistY;
		
		if( dy > 0.0f )
		{
			if( dx > 0.0f )
			{
				if( dy > dx )
				{
					return GestureMajorDirection.Up;
				}
				else
				{
					return GestureMajorDirection.Right;
				}
			}
			else
			{
				if (dy > -dx)
				{
					return GestureMajorDirection.Up;
				}
				else
				{
					return GestureMajorDirection.Left;
				}
			}
		}
		else
		{
			if( dx > 0.0f )
			{
				if( -dy > dx )
				{
					return GestureMajorDirection.Down;
				}
				else
				{
					return GestureMajorDirection.Right;
				}
			}
			else
			{
				if (-dy > -dx)
				{
					return GestureMajorDirection.Down;
				}
				else
				{
					return GestureMajorDirection.Left;
				}
			}
		}
	}

	public int GetFingerId( int activeDataIndex )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return INVALID;
		}
		
		return m_activeDataIndices[activeDataIndex];
	}

	/// <summary>
	/// Measures time from the Began frame to the latest update, whatever the gesture type; with the
	/// default 1.5 s, a finger held for 2 s returns true.
	/// </summary>
	public bool IsLongTap( int activeDataIndex )
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return false;
		}

		return m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_currentTimestamp - m_gestureData[ m_activeDataIndices[activeDataIndex] ].m_beginTimestamp > m_longTapThreshold;
	}
	
	private void ResetFingerChecklistAndActiveIndices()
	{
		for(int i = 0; i < m_maxTouches; ++i)
		{
			m_fingerCheckList[i] = false;
			m_activeDataIndices[i] = INVALID;
		}

		m_numActiveIndices = 0;
	}

	/// <summary>
	/// Setting current time and position before SetCurrentFrameData makes that call see zero
	/// movement, so a new touch starts as Uncertain with zero totals.
	/// </summary>
	private void SetBeginFrameData(int fingerId, float time, Vector2 pos)
	{
		if(fingerId >= m_maxTouches)
		{
			return;
		}
		
		m_gestureData[fingerId].m_beginTimestamp = time;
		m_gestureData[fingerId].m_beginPos = pos;
		
		m_gestureData[fingerId].m_gestureType = GestureType.Uncertain;
		
		m_gestureData[fingerId].m_currentPos = pos;
		m_gestureData[fingerId].m_currentTimestamp = time;
		
		SetCurrentFrameData(fingerId, time, pos);
	}
	
	/// <summary>
	/// Only an Uncertain gesture takes the end position; otherwise the last Moved or Stationary
	/// frame's distance and velocity decide. At 160 dpi, a 20 px total gives Tap, 50 px at a
	/// last-frame speed of 400 px/s gives Swipe, and 50 px at 100 px/s gives DragEnded.
	/// </summary>
	private void SetEndedFrameData(int fingerId, float time, Vector2 pos)
	{
		if(fingerId >= m_maxTouches)
		{
			return;
		}
		
		if( m_gestureData[fingerId].m_gestureType == GestureType.Uncertain )
		{
			SetCurrentFrameData(fingerId, time, pos);
		}
		
		if( m_gestureData[fingerId].m_totalDist < m_tapDistPx )
		{
			m_gestureData[fingerId].m_gestureType = GestureType.Tap;
		}
		else if( m_gestureData[fingerId].m_velocity >= m_swipeVelocityPxPerSec )
		{
			m_gestureData[fingerId].m_gestureType = GestureType.Swipe;
		}
		else
		{
			m_gestureData[fingerId].m_gestureType = GestureType.DragEnded;
		}
	}
	
	/// <summary>
	/// Shifts current values into the previous slot, then derives the per-frame delta, the total
	/// from m_beginPos, and velocities as delta over the time between the two updates.
	/// </summary>
	private void SetCurrentFrameData(int fingerId, float time, Vector2 pos)
	{
		if(fingerId >= m_maxTouches)
		{
			return;
		}
		
		m_gestureData[fingerId].m_lastTimestamp = m_gestureData[fingerId].m_currentTimestamp;
		m_gestureData[fingerId].m_lastPos = m_gestureData[fingerId].m_currentPos;
		
		m_gestureData[fingerId].m_currentTimestamp = time;
		m_gestureData[fingerId].m_currentPos = pos;
		
		Vector2 deltaDistVect 	= m_gestureData[fingerId].m_currentPos - m_gestureData[fingerId].m_lastPos;
		
		m_gestureData[fingerId].m_deltaDistX = deltaDistVect.x;
		m_gestureData[fingerId].m_deltaDistY = deltaDistVect.y;
		m_gestureData[fingerId].m_deltaDist = deltaDistVect.magnitude;
		
		Vector2 totalDistVect 	= m_gestureData[fingerId].m_currentPos - m_gestureData[fingerId].m_beginPos;
		
		m_gestureData[fingerId].m_totalDistX = totalDistVect.x;
		m_gestureData[fingerId].m_totalDistY = totalDistVect.y;
		m_gestureData[fingerId].m_totalDist = totalDistVect.magnitude;
		
		float deltaTime = m_gestureData[fingerId].m_currentTimestamp - m_gestureData[fingerId].m_lastTimestamp;
		
		m_gestureData[fingerId].m_velocity = m_gestureData[fingerId].m_deltaDist / deltaTime;
		
		m_gestureData[fingerId].m_velocityX = m_gestureData[fingerId].m_deltaDistX / deltaTime;
		m_gestureData[fingerId].m_velocityY = m_gestureData[fingerId].m_deltaDistY / deltaTime;
		
		// Crossing the tap radius makes the gesture a Drag. While the gesture is still Uncertain
		// or lower, the begin position first moves to the previous frame's position. A finger
		// going from 25 px to 35 px away then reports a total of 10 px.
		if( m_gestureData[fingerId].m_totalDist > m_tapDistPx )
		{
			if( m_gestureData[fingerId].m_gestureType <= GestureType.Uncertain )
			{
				m_gestureData[fingerId].m_beginPos = m_gestureData[fingerId].m_lastPos;
				
				m_gestureData[fingerId].m_totalDistX = deltaDistVect.x;
				m_gestureData[fingerId].m_totalDistY = deltaDistVect.y;
				m_gestureData[fingerId].m_totalDist = deltaDistVect.magnitude;
			}
			
			m_gestureData[fingerId].m_gestureType = GestureType.Drag;
		}
		else if( m_gestureData[fingerId].m_currentTimestamp - m_gestureData[fingerId].m_beginTimestamp > m_pressTimeout )
		{
			m_gestureData[fingerId].m_gestureType = GestureType.Press;
		}
	}
	
	private void SetGestureType(int fingerId, GestureType gestureType)
	{
		m_gestureData[fingerId].m_gestureType = gestureType;
	}

	/// <summary>
	/// When Screen.dpi reports 0, 72 dpi is assumed, so 0.19 inches becomes 13.68 px.
	/// </summary>
	public static float InchesToPixels(float inches) 
	{
		if(Screen.dpi == 0.0f) 
		{
			return inches * 72.0f;
		}
		
		return inches * Screen.dpi;
	}
	
	public static float PixelsToInches(float pixels) 
	{
		if(Screen.dpi == 0.0f) 
		{
			return pixels / 72.0f;
		}
		
		return pixels / Screen.dpi;
	}
	
	/// <summary>
	/// Resets the gesture data.
	/// </summary>
	public void ResetGestureData( int activeDataIndex ) 
	{
		if( activeDataIndex >= m_numActiveIndices )
		{
			return;
		}
		
		int fingerId = GetFingerId( activeDataIndex );
		Vector2 pos = GetPosition( activeDataIndex );
		
		// Ending then beginning at the current position restarts the finger's record as Uncertain,
		// with zero distance and the current time as its start.
		SetEndedFrameData( fingerId, Time.time, pos );
		SetBeginFrameData( fingerId, Time.time, pos );
	}
}
