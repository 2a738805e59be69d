/// <summary>
/// Keeps a fixed-capacity circular queue of floats: putValues appends at endIndex, getValues reads
/// from the oldest value at startIndex and then drops what it asked for, and getValue and setValue
/// address values by position counted from the oldest. Both indexes wrap modulo capacity, and equal
/// indexes mean empty.
/// </summary>
public class FIFOBuffer
{
	private float[] innerData;
	private int startIndex;
	private int endIndex;
	private int capacity;
	private int DEFAULT_MAX_DATA = 20*1024;

	public FIFOBuffer()
	{
		innerData = new float[DEFAULT_MAX_DATA];
		startIndex = 0;
		endIndex = 0;
		capacity = DEFAULT_MAX_DATA;
	}

	public FIFOBuffer(int capacity)
	{
		innerData = new float[capacity];
		startIndex = 0;
		endIndex = 0;
		this.capacity = capacity;
	}

	public int putValues(float[] samples, int numSamples)
	{
		// Rejects the whole batch if it would fill every slot, so at most capacity minus one
		// values are held and equal indexes still mean empty.
		if (numValues() + numSamples >= capacity)
		{
			return -1;
		}

		for (int i=0; i<numSamples; ++i)
		{
			innerData[endIndex++] = samples[i];
			endIndex %= capacity;
		}

		return numSamples;
	}

	public int getValues(ref float[] returnValues, int numSamples)
	{
		int numGathered = 0;
		for (int i=0; i<numSamples; ++i)
		{
			int desiredIndex = getRealIndex(i);
			if (desiredIndex >= 0)
			{
				returnValues[i] = innerData[desiredIndex];
				++numGathered;
			}
			else
			{
				returnValues[i] = 0.0f;
			}
		}

		// Consumes numSamples even when fewer were stored; slots past the stored count come back
		// as zero.
		consumeValues(numSamples);

		return numGathered;
	}

	public float getValue(int desiredIndex)
	{
		int realIndex = getRealIndex(desiredIndex);
		if (realIndex >= 0)
		{
			return innerData[realIndex];
		}

		return 0.0f;
	}

	public void setValue(int desiredIndex, float desiredValue)
	{
		int realIndex = getRealIndex(desiredIndex);
		if (realIndex >= 0)
		{
			innerData[realIndex] = desiredValue;
		}
	}

	public int numValues()
	{
		if (startIndex <= endIndex)
		{
			return endIndex - startIndex;
		}

		// Wrapped case: capacity 10, start 7, end 3 gives 3 + 3 = 6 values.
		return (capacity-startIndex) + endIndex;
	}

	private int getRealIndex(int bufferIndex)
	{
		if (bufferIndex >= numValues())
		{
			return -1;
		}

		int index = startIndex + bufferIndex;
		if (startIndex <= endIndex)
		{
			return index;
		}

		if (index < capacity)
		{
			return index;
		}

		index = index % capacity;
		return index;
	}

	public void consumeValues(int amount)
	{
		if (amount >= numValues())
		{
			startIndex = 0;
			endIndex = 0;
		}
		else
		{
			startIndex += amount;
			startIndex %= capacity;
		}
	}
}
