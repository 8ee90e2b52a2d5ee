/*
 * Serializable holder for a buff list and the buff serializer list taken from a
 * BuffAllInformSerializer.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Srlz_BuffAllInform
{
    public List<Buff> buff;
    public List<BuffSerializer> buffSerializer;
    public Srlz_BuffAllInform()
    {
        buff = new List<Buff>();
    }

    public Srlz_BuffAllInform(BuffAllInformSerializer bais)
    {
        buff = new List<Buff>();
        // Holds the same list instance as bais.buff, not a copy; the parameterless constructor
        // leaves this field null.
        buffSerializer = bais.buff;
    }
}
