/*
 * MemFile wraps a byte array with a cursor (pos_) and a logical length (count_), reading and
 * writing integers, shorts, bytes and strings at the cursor and advancing it by the bytes used.
 * The byte order of multi-byte values comes from m_littleEndian, fixed when a factory creates the
 * instance; read4Bytes is big-endian regardless. The factories build one from an empty buffer, an
 * existing array, a Unity TextAsset resource or a file on disk. No method checks bounds: eof only
 * compares pos_ with count_, and reading or writing past data_ throws from the array indexing.
 */
using UnityEngine;

using System.IO;
using System; 

public class MemFile
{
	/// <summary>
	/// Backing buffer, public because SaveFileMgr reads it directly to compute and stamp a CRC over
	/// its bytes.
	/// </summary>
	public byte[] data_;
	public int pos_;
	/// <summary>
	/// Number of valid bytes; it can be smaller than data_.Length when a file read returns fewer
	/// bytes than requested, and writes never grow it.
	/// </summary>
	public int count_;
    public bool m_littleEndian = true;

    // ------------------------------------------------
    // constructors
    // ------------------------------------------------
    private MemFile(bool littleEndian)
    {
        m_littleEndian = littleEndian;
    }

    // ------------------------------------------------
    // constructors
    // ------------------------------------------------
    private MemFile(MemFile original)
    {
        // The array reference is shared, not copied, so writes through either instance show in
        // both; only the cursor and count are independent.
        data_ = original.data_;
        pos_ = original.pos_;
        count_ = original.count_;
        m_littleEndian = original.m_littleEndian;
    }

    // ------------------------------------------------
    // create empty memfile
    // ------------------------------------------------
    public static MemFile CreateEmpty(int nbytes)
    {
        return CreateEmpty(nbytes, true);
    }
    public static MemFile CreateEmpty(int nbytes, bool littleEndian)
    {
        MemFile file = new MemFile(littleEndian);

        file.data_ = new byte[nbytes];
        file.pos_ = 0;
        file.count_ = nbytes;

        return file;
    }

    // ------------------------------------------------
    // create memfile from a byte array
    // ------------------------------------------------
    public static MemFile CreateFromByteArray(byte[] data)
    {
        return CreateFromByteArray(data, 0, true);
    }
    public static MemFile CreateFromByteArray(byte[] data, bool littleEndian)
    {
        return CreateFromByteArray(data, 0, littleEndian);
    }
    public static MemFile CreateFromByteArray(byte[] data, int pos, bool littleEndian)
    {
        // The caller's array is kept as is, and count_ is its full length even when pos is
        // nonzero, so pos only places the cursor.
        return new MemFile(littleEndian) { data_ = data, pos_ = pos, count_ = data.Length };
    }

    // ------------------------------------------------
    // create memfile from resource
    // ------------------------------------------------

    public static MemFile CreateFromResource(int resourceid)
    {
        // The id is turned into a resource name by ResDefs and loaded through the string overload,
        // so it is always little-endian.
        return MemFile.CreateFromResource(ResDefs.GetResFileName(resourceid));        
    }

    public static MemFile CreateFromResource(string resourcename)
    {
        MemFile file = new MemFile(true);
        // If no TextAsset of that name exists, the as-cast gives null and reading res.bytes on the
        // next line throws.
        TextAsset res = Resources.Load(resourcename, typeof(TextAsset)) as TextAsset;
        file.data_ = res.bytes;
        file.pos_ = 0;
        file.count_ = file.data_.Length;
        return file;        
    }

    public static MemFile CreateFromResource(string resourcename, int size)
    {
        MemFile file = new MemFile(true);

        Stream fileStream = File.OpenRead(resourcename);
        try
        {
            file.data_ = new byte[size];
            file.pos_ = 0;
            // Stream.Read may return fewer than size bytes, so count_ takes the actual count while
            // data_ stays size bytes long.
            file.count_ = fileStream.Read(file.data_, 0, size);
        }
        finally
        {
            // Runs even when the allocation or the read throws, so the file handle is always
            // released.
            fileStream.Dispose();
        }
        fileStream = null; 

        return file;
    }

    // ------------------------------------------------
    // return number of bytes in file
    // ------------------------------------------------
    public int length()
    {
        return count_;
    }

    // ------------------------------------------------
    // returns true if read past the end
    // ------------------------------------------------
    public bool eof()
    {
        // True already when pos_ equals count_, meaning no unread bytes remain, not only after
        // reading past the end.
        if (pos_ >= count_)
        {
            return true;
        }

        return false;
    }

    // ------------------------------------------------
    // check that next 4 bytes are equal to the
    // input fourcc
    // ------------------------------------------------
    public void checkFOURCC(string fourcc)
    {
        // On a mismatch the ArgumentException leaves pos_ where it was; the cursor moves past the
        // four bytes only when they match.
        string actual = Util.NewString(data_, pos_, 4);

        if (!actual.Equals(fourcc))
        {
            throw (new System.ArgumentException(fourcc + " not equal " + actual));
        }

        pos_ += 4;
    }

    // ------------------------------------------------
    // move to a specific place in file
    // ------------------------------------------------
    public void seek(int pos)
    {
        // No range check; a position at or beyond count_ makes eof true, and the next read throws
        // once it passes data_.
        pos_ = pos;
    }

    // ------------------------------------------------
    // move forward or back by an offset
    // ------------------------------------------------
    public void skip(int move)
    {
        pos_ += move;
    }

    // ------------------------------------------------
    // where are we now
    // ------------------------------------------------
    public int tell()
    {
        return pos_;
    }

    // ------------------------------------------------
    // whip out an int
    // ------------------------------------------------
    public int readInt()
    {
        int i0 = (int)(data_[pos_++] & 0xff);
        int i1 = (int)(data_[pos_++] & 0xff);
        int i2 = (int)(data_[pos_++] & 0xff);
        int i3 = (int)(data_[pos_++] & 0xff);

        if(m_littleEndian)
        {
            // Bytes 01 02 03 04 give 0x04030201 here and 0x01020304 in the big-endian branch; the
            // fields don't overlap, so + acts like OR, and a top byte of 0x80 or more yields a
            // negative int, e.g. FF FF FF FF gives -1.
            return ((int)i0 + ((int)i1 << 8) + ((int)i2 << 16) + ((int)i3 << 24));
        }
        else
        {
            return ((int)i0 << 24) + ((int)i1 << 16) + ((int)i2 << 8) + ((int)i3);
        }
    }

    public void readIntIfBetter(ref int value, bool greaterIsBetter=true, int zeroReplaceValue=0)
    {
        int tmp = readInt();
        // A stored zero is replaced by zeroReplaceValue before merging; value is overwritten with
        // whatever Util.MergeValues returns for the old and new values, with greaterIsBetter
        // passed through.
        if(tmp == 0)
        {
            tmp = zeroReplaceValue;
        }
        value = Util.MergeValues(value, tmp, greaterIsBetter);
    }

    // ------------------------------------------------
    // write an int
    // ------------------------------------------------
    public void writeInt(int i)
    {
        // Mirrors readInt; SaveFileMgr seeks to length - 4 and calls this to stamp the CRC into
        // the last four bytes.
        if (m_littleEndian)
        {
            data_[pos_++] = (byte)(i & 0xff);
            data_[pos_++] = (byte)((i >> 8) & 0xff);
            data_[pos_++] = (byte)((i >> 16) & 0xff);
            data_[pos_++] = (byte)((i >> 24) & 0xff);
        }
        else
        {
            data_[pos_++] = (byte)((i >> 24) & 0xff);
            data_[pos_++] = (byte)((i >> 16) & 0xff);
            data_[pos_++] = (byte)((i >> 8) & 0xff);
            data_[pos_++] = (byte)(i & 0xff);
        }
    }

    // ------------------------------------------------
    // whip out 4 bytes
    // ------------------------------------------------
    public int read4Bytes()
    {
        // Indexes without moving the cursor and always reads the first byte as most significant,
        // ignoring m_littleEndian: 12 34 56 78 gives 0x12345678 even on a little-endian file.
        int i0 = (int)(data_[pos_ + 3] & 0xff);
        int i1 = (int)(data_[pos_ + 2] & 0xff);
        int i2 = (int)(data_[pos_ + 1] & 0xff);
        int i3 = (int)(data_[pos_] & 0xff);

        int val = (int)i0 + ((int)i1 << 8) + ((int)i2 << 16) + ((int)i3 << 24);
        pos_ += 4;
        return val;
    }

    // ------------------------------------------------
    // read ints from a file into an array - convenience
    // method for quicker development
    // ------------------------------------------------
    public void readIntArray(int[] array)
    {
        int i;

        for (i = 0; i < array.Length; i++)
        {
            array[i] = readInt();
        }
    }


    // ------------------------------------------------
    // whip out a short
    // ------------------------------------------------
    public ushort readUShort()
    {
        // Bytes FF FF give 65535 here, while readShort turns the same bytes into -1.
        int i0 = (int)(data_[pos_++] & 0xff);
        int i1 = (int)(data_[pos_++] & 0xff);

        if (m_littleEndian)
        {
            return (ushort)((int)i0 + ((int)i1 << 8));
        }
        else
        {
            return (ushort)(((int)i0 << 8) + (int)i1);
        }
    }

    // ------------------------------------------------
    // write a short
    // ------------------------------------------------
    public void writeUShort(int h)
    {
        // Takes an int but writes only its low 16 bits: 70000 (0x11170) becomes 0x70, 0x11 in
        // little-endian order.
        if (m_littleEndian)
        {            
            data_[pos_++] = (byte)(h & 0xff);
            data_[pos_++] = (byte)((h >> 8) & 0xff);
        }
        else
        {
            data_[pos_++] = (byte)((h >> 8) & 0xff);
            data_[pos_++] = (byte)(h & 0xff);
        }
    }


    // ------------------------------------------------
    // whip out a short
    // ------------------------------------------------
    public short readShort()
    {
        int i0 = (int)(data_[pos_++] & 0xff);
        int i1 = (int)(data_[pos_++] & 0xff);

		if(m_littleEndian)
		{
            // The cast to short wraps values of 0x8000 or more to negatives, e.g. 0x8000 becomes
            // -32768.
            return (short)((int)i0 + ((int)i1 << 8));
		}
		else
		{
            return (short)(((int)i0 << 8) + (int)i1);
		}
    }

    // ------------------------------------------------
    // write a short
    // ------------------------------------------------
    public void writeShort(int h)
    {
		if(m_littleEndian)
		{
			data_[pos_++] = (byte)(h & 0xff);
			data_[pos_++] = (byte)((h >> 8) & 0xff);
		}
		else
		{
			data_[pos_++] = (byte)((h >> 8) & 0xff);
			data_[pos_++] = (byte)(h & 0xff);
		}
    }


    // ------------------------------------------------
    // whip out a byte
    // ------------------------------------------------
    public int readByte()
    {
        // The mask keeps the result in 0..255; bytes are never sign-extended.
        int i0 = (int)(data_[pos_++] & 0xff);
        return i0;
    }

    // ------------------------------------------------
    // write a byte
    // ------------------------------------------------
    public void writeByte(byte b)
    {
        data_[pos_++] = b;
    }

    // ------------------------------------------------
    // get a string
    // ------------------------------------------------
    public string readString(int length)
    {
        // The cursor advances by exactly length bytes, whatever string Util.NewString builds from
        // them.
        string tmp = Util.NewString(data_, pos_, length);
        pos_ += length;

        return tmp;
    }
    
    // ------------------------------------------------
    // read shorts from a file into an array - convenience
    // method for quicker development
    // ------------------------------------------------
    public void readShortArray(short[] array)
    {
        int i; 

        for (i = 0; i < array.Length; i++)
        {
            array[i] = readShort();
        }
    }    

    // ------------------------------------------------
    // read bytes from a file into a byte array
    // ------------------------------------------------
    public void readByteArray(byte[] array)
    {
        // If fewer than array.Length bytes remain in data_, BlockCopy throws before pos_ is
        // advanced.
        System.Buffer.BlockCopy(data_, pos_, array, 0, array.Length);
        pos_ += array.Length;
    }

    // ------------------------------------------------
    // read bytes from a file into a char array - convenience
    // method for quicker development
    // ------------------------------------------------
    public void readByteArrayAsJavaChar(char[] array)
    {
        int i;

        for (i = 0; i < array.Length; i++)
        {
            // Each byte becomes one char with code 0..255; no text decoding is applied.
            array[i] = (char)readByte();
        }
    }

    // ------------------------------------------------
    // get a binary reader?
    // ------------------------------------------------
    public BinaryReader toBinaryReader()
    {
        // The reader starts at offset 0 of the whole array, ignoring pos_ and count_, and its
        // position moves independently of this MemFile.
        return new BinaryReader(new MemoryStream(data_));
    }


    // ------------------------------------------------
    // log the remaining bytes as hex, keeping the
    // current position
    // ------------------------------------------------
    public void Dump()
    {
        int linenum = 0;
        // The cursor is saved because the loop consumes bytes up to count_; it is restored at the
        // end so a dump leaves reads unaffected.
        int opos = pos_;
        while (!eof())
        {
            int b = readByte();

            // Convert.ToString gives no padding, so values below 16 get a leading zero, e.g. 10
            // becomes "a" and is logged as "0a"; each byte is a separate log entry, with an empty
            // entry after every 40.
            string s = System.Convert.ToString(b, 16);
            if (b < 16)
            {
                Debug.Log("0" + s + " ");
            }
            else
            {
                Debug.Log(s + " ");
            }
            if (++linenum >= 40)
            {
                linenum = 0;
                Debug.Log(string.Empty);
            }
        }

        // Adds the closing separator when the last group holds fewer than 40 bytes.
        if (linenum != 0)
        {
            Debug.Log(string.Empty);
        }

        pos_ = opos;
    }
}
