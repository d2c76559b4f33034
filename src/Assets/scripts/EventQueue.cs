/*
 * A fixed-capacity FIFO of integer events, each an id plus three int parameters stored at the same
 * index in four parallel arrays. Producers append with addEvent or push to the front with
 * addEventFirst, and consumers take the head with getEvent or inspect and edit entries by index
 * with the peek, count, replace and eat methods. m_nEvents is the shared count: slots
 * 0..m_nEvents-1 are live, and removals shift later entries left, so indices change after every
 * getEvent or eatEvents. Ids at or above a threshold are dropped once the queue reaches its fill
 * warning, and runs of one chosen id are consumed as a single event.
 */
using UnityEngine;

//--------------------------------------------------------------------------
public class EventQueue
{
    private int[] m_idQ;
    private int[] m_param1Q;
    private int[] m_param2Q;
    private int[] m_param3Q;

    /// <summary>
    /// Public, so outside code can change the count directly and bypass the capacity checks.
    /// </summary>
    public int m_nEvents;
    private int m_nMaxEvents;
    private int m_iFillWarning;
    private int m_iFirstNonEssentialEvent;
    private int m_idEatEvent;

	//--------------------------------------------------------------------------
    public EventQueue(int nMaxEvents, int iFillWarning,
	                  int iFirstNonEssentialEvent, int idEatEvent)
    {
		m_nMaxEvents = nMaxEvents;
		m_iFillWarning = iFillWarning;
		m_iFirstNonEssentialEvent = iFirstNonEssentialEvent;
		m_idEatEvent = idEatEvent;

        // The extra slot lets a write at index m_nMaxEvents land safely when the queue is full,
        // since that slot is then simply not counted.
        m_idQ = new int[m_nMaxEvents + 1];
        m_param1Q = new int[m_nMaxEvents + 1];
        m_param2Q = new int[m_nMaxEvents + 1];
        m_param3Q = new int[m_nMaxEvents + 1];
    }

    public bool empty() { return m_nEvents == 0; }

    // Note: Use addEventFirst sparingly
	//--------------------------------------------------------------------------
    public void addEventFirst(int id, int p1, int p2, int p3)
    {
        // Pull all events to the bottom to make room for the first
        // one 
        for (int i = m_nEvents; i > 0; --i)
        {
            m_idQ[i] = m_idQ[i - 1];
            m_param1Q[i] = m_param1Q[i - 1];
            m_param2Q[i] = m_param2Q[i - 1];
            m_param3Q[i] = m_param3Q[i - 1];
        }

        // When the queue is full, the shift pushes the last live event into the spare slot, and
        // the count is not raised, so that event drops out.
        m_idQ[0] = id;
        m_param1Q[0] = p1;
        m_param2Q[0] = p2;
        m_param3Q[0] = p3;

		// Otherwise values on end of queue are lost
		if (m_nEvents < m_nMaxEvents)
			++m_nEvents;
   }

	//--------------------------------------------------------------------------
    public void addEvent(int id, int p1, int p2, int p3)
    {
		// Don't waste time adding non-essential events if we are too
		// low on events
        if (m_nEvents >= m_iFillWarning && id >= m_iFirstNonEssentialEvent)
            return;
        
        // When the queue is full, this writes into the spare slot, which the next write
        // overwrites, so the new event is lost.
        m_idQ[m_nEvents] = id;
        m_param1Q[m_nEvents] = p1;
        m_param2Q[m_nEvents] = p2;
        m_param3Q[m_nEvents] = p3;

		// Otherwise values on end of queue are lost
		if (m_nEvents < m_nMaxEvents)
			++m_nEvents;
    }

    public void clear() { m_nEvents = 0; }
    public int numWaiting() { return m_nEvents; }

	//--------------------------------------------------------------------------
	public int countEvents(int eventId, int startIndex, bool moveRight)
	{
		if (startIndex < 0 || startIndex >= m_nEvents)
			return 0;

		int i;
		int n = 0;

		// This counts the unbroken run of eventId starting at startIndex. With ids [5,5,7],
		// countEvents(5,0,true) returns 2.
		if (moveRight)
		{
			for (i = startIndex; i < m_nEvents; ++i)
			{
		       if (m_idQ[i] != eventId)
					break;
		       
		    	++n;
			}
		}
		else
		{
			for (i = startIndex; i >= 0; --i)
			{
		       if (m_idQ[i] != eventId)
					break;
		       
		    	++n;
			}
		}
		
		return n;
	}

	//--------------------------------------------------------------------------
	public void eatEvents(int startIndex, int nEat)
	{
		// Entries after the removed block move left by nEat; the count is clamped at zero.
		if (startIndex < 0 || startIndex >= m_nEvents || nEat <= 0)
			return;

		// Copy from right to left
		for (int i = startIndex; i + nEat < m_nEvents; ++i)
		{
			m_idQ[i] = m_idQ[i + nEat];
			m_param1Q[i] = m_param1Q[i + nEat];	
			m_param2Q[i] = m_param2Q[i + nEat];	
			m_param3Q[i] = m_param3Q[i + nEat];	
		}

		m_nEvents -= nEat;
		if (m_nEvents < 0)
			m_nEvents = 0;
	}

	//--------------------------------------------------------------------------
	public int peekEventId(int index)
	{
		if (index < 0 || index >= m_nEvents)
			return -1;

		return m_idQ[index];
	}

	//--------------------------------------------------------------------------
	public bool replaceEvent(int index, int id, int p1, int p2, int p3)
	{
		if (index < 0 || index >= m_nEvents)
			return false;

		m_idQ[index] = id;
		m_param1Q[index] = p1;
		m_param2Q[index] = p2;
		m_param3Q[index] = p3;

		return true;
	}
	
	//--------------------------------------------------------------------------
	public bool peekEvent(int index, int [] ev)
	{
		if (index < 0 || index >= m_nEvents)
			return false;
		
        // ev must hold at least four ints: the id followed by the three parameters.
        ev[0] = m_idQ[index];
        ev[1] = m_param1Q[index];
        ev[2] = m_param2Q[index];
        ev[3] = m_param3Q[index];

		return true;
	}
	
	//--------------------------------------------------------------------------
	public bool getEvent(int [] ev)
	{
		// ev is an array four in length
		if (!peekEvent(0, ev))
			return false;

		int nEat = 1;

		// A run of the eat id collapses into one delivery. With ids [E,E,E,X], nEat becomes 3 and
		// only X remains.
		if (m_idQ[0] == m_idEatEvent)
			nEat += countEvents(m_idEatEvent, 1, true);


		// eat
		eatEvents(0, nEat);

		return true;
	}

	public string getQueueText()
	{
		string qstr = string.Empty;

		for (int i = 0; i < m_nEvents; ++i)
		{
			// Ids are joined with no separator, so ids 3 and 12 give "312...".
			qstr += m_idQ[i];
		}
		qstr += "...";

		return qstr;
	} // getQueueText
}
