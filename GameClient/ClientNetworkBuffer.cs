using System;

/// <summary>
/// Byte FIFO over a backing array twice MaxTransferSize long; live data sits between _startPos and
/// _endPos, and every public member takes _buffLock.
/// </summary>
public class ClientNetworkBuffer {
    readonly private object _buffLock = new object();
    public byte[] _buffer;
    public int _startPos;
    public int _endPos;

    public int MaxTransferSize = 0; // this is the upper limit on the number of bytes that can be read or writed
    public int ShortReadCount = 0;  // diagnostic - this is the number of times data was left in the buffer after a read
    public int ShortWriteCount = 0; // this is the number of times a transaction ended up with less data written to the buffer than was requested
    public long TotalBytesSent = 0;
    public long TotalBytesRead = 0;

    public ClientNetworkBuffer(int initialSize) {
        // Twice the transfer limit, so a write of up to MaxTransferSize bytes still fits while
        // StartPos has advanced up to MaxTransferSize before compaction.
        _buffer = new byte[initialSize * 2];
        MaxTransferSize = initialSize;
    }

    public int StartPos {
        get { lock (_buffLock) { return _startPos; } }
        set {
            lock (_buffLock) {
                // The check compares the current positions, not the incoming value, so a value
                // past EndPos is still accepted.
                if (_startPos > _endPos) {
                    throw new IndexOutOfRangeException("Attempted to set NetworkBuffer.StartPos beyond NetworkBuffer.EndPos");
                }
                _startPos = value;
            }
        }
    }
    public int EndPos {
        get { lock (_buffLock) { return _endPos; } }
        set {
            lock (_buffLock) {
                if (_endPos < _startPos) {
                    throw new IndexOutOfRangeException("Attempted to set NetworkBuffer.EndPos to less then NetworkBuffer.StartPos");
                }
                _endPos = value;
            }
        }
    }
    /// <summary>
    /// Reads through the locking properties; the lock is re-entrant on the same thread, so callers
    /// already inside _buffLock can use it.
    /// </summary>
    private int _size { get { return (EndPos - StartPos); } }
    public int Size { get {  lock(_buffLock) {  return _size; } } }
    /// <summary>
    /// Since Size is never negative, this equals MaxTransferSize - Size; for example, a limit of
    /// 1024 with 300 bytes held gives 724.
    /// </summary>
    private int _free { get { return (Math.Min(MaxTransferSize, this.MaxTransferSize - this._size)); } }
    public int Free { get { lock (_buffLock) { return _free; } } }
    public int Write(byte[] buff, int count) { return Write(buff, 0, count); }
    public int Write(byte[] buff, int idx, int count) {
        int c = 0;
        lock (_buffLock) {
            // Clamps to the remaining room; with a limit of 1024 and 1000 bytes held, a 100-byte
            // write stores 24 and counts one short write.
            c = Math.Min(count, (MaxTransferSize  - this._size));

            if (c <= 0) {
                throw new IndexOutOfRangeException("Attempt to write to a full transfer buffer");
            }

            // copy data onto the end of the buffer
            System.Buffer.BlockCopy(buff, idx, _buffer, EndPos, c);
            EndPos += c;

            if (count > c) {
                ShortWriteCount++;
            }
        }
        return c;
    }

    public int Read(byte[] buff, int count) { return Read(buff, 0, count); }
    public void Reset() { lock(_buffLock) { _startPos = _endPos = 0; } }

    /// <summary>
    /// Must be called with _buffLock held. An emptied buffer rewinds to zero; leftover data is only
    /// moved to the front once StartPos reaches MaxTransferSize, keeping copies rare.
    /// </summary>
    private void _compactBuffer() {
        if (_size > 0) {
            this.ShortReadCount++;
            // When StartPos is at least MaxTransferSize, the at most MaxTransferSize live bytes
            // start past the front, so the copy to offset 0 does not overlap its own source.
            if (StartPos >= MaxTransferSize) {
                int s = _size;
                System.Buffer.BlockCopy(_buffer, StartPos, _buffer, 0, s);
                StartPos = 0;
                EndPos = s;
            }
        }
        else {
            this.Reset();
        }
    }

    public byte[] Read(int count) {
        lock (_buffLock) {
            // Returns fewer bytes than asked, possibly zero, when the buffer holds less.
            int c = Math.Min(_size, count);
            var d = new byte[c];

            System.Buffer.BlockCopy(_buffer, StartPos, d, 0, c);

            StartPos += c;

            _compactBuffer();
            
            return d;
        }
    }
    public int Read(byte[] buff, int idx, int count) {
        int c = 0;
        lock (_buffLock) {
            c = Math.Min(_size, count);

            System.Buffer.BlockCopy(_buffer, StartPos, buff, idx, c);

            StartPos += c;
            
            _compactBuffer();
        }

        return c;
    }

    // this function is called after data has been copied into the buffer
    // externally (via socket.blockcopy)
    public void DataAdded(int byteCount) {
        lock (_buffLock) {
            // Checked against the transfer limit rather than the array end, so bytes copied in
            // past EndPos must not exceed Free.
            if (byteCount > _free) {
                throw new InvalidOperationException("NetworkBuffer.DataAdded was called with a byte count that exeeds the capacity of the buffer");
            }
            EndPos += byteCount;
        }
    }

    // this function is called after weve read data from the buffer externally
    // (via something like socket.Send())
    public void RemoveData(int byteCount) {
        lock (_buffLock) {
            // The caller must not remove more bytes than are buffered; the start advance is
            // followed by the usual compaction.
            if (byteCount > _size) {
                throw new InvalidOperationException("NetworkBuffer.RemoveData was called with a byte count greater than the contents of the buffer");
            }
            StartPos += byteCount;

            _compactBuffer();
        }
    }
}
