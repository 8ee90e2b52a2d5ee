/*
 * Wraps a Srlz_BuffAllInform as a serializable struct with one BuffSerializer per buff, and
 * converts back through Value. A null source buff list gives an empty list.
 */
using System.Collections.Generic;

[System.Serializable]
public struct BuffAllInformSerializer
{
	public List<BuffSerializer> buff;

	public BuffAllInformSerializer(Srlz_BuffAllInform buffAllInform)
	{
		buff = new List<BuffSerializer>();

		if (buffAllInform.buff == null)
			return;

		for (int i = 0; i < buffAllInform.buff.Count; ++i)
		{
			buff.Add(new BuffSerializer(buffAllInform.buff[i]));
		}
	}

	public Srlz_BuffAllInform Value
	{
		get
		{
			return new Srlz_BuffAllInform(this);
		}
	}
}
