/*
 * Blocking queue that passes recorded audio chunks from a producer to a reading thread. Add
 * enqueues a chunk and wakes one waiter. TakeNext waits while the queue is empty and not released.
 * Once Release has emptied the queue, it returns null, which tells the reader that streaming has
 * ended.
 */
using System.Collections.Generic;
using System.Threading;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Media.Audio.Transmit.Private
{
    class AudioBuffer
    {
        private readonly Queue<byte[]> audioQueue = new Queue<byte[]>();
        private bool released;
        
        public void Add(byte[] audioData)
        {
            Parameter.RequiresNotNull(audioData);
            // Null and empty chunks are rejected, so a null returned by TakeNext is never a queued
            // item.
            Parameter.Requires(audioData.Length != 0);
            lock (audioQueue)
            {
                audioQueue.Enqueue(audioData);
                Monitor.Pulse(audioQueue);
            }
        }

        public byte[] TakeNext()
        {
            lock (audioQueue)
            {
                if (audioQueue.Count == 0 && !released)
                {
                    Monitor.Wait(audioQueue);
                }

                if (audioQueue.Count == 0)
                {
                    return null;
                }
                return audioQueue.Dequeue();
            }
        }

        public void Release()
        {
            lock (audioQueue)
            {
                audioQueue.Clear();
                released = true;
                Monitor.Pulse(audioQueue);
            }
        }
    }
}
