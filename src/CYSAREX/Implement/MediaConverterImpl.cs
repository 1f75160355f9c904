/*
 * Runs conversions through ConverterModule and reports progress via ProgressEvent. Convert starts
 * a polling task, blocks in startconver, then sets stopFlag and waits, so the final 100 event is
 * raised before it returns; Stop shares that flag.
 */
using System.Threading.Tasks;
using CYSAREX.Foundation;

namespace CYSAREX.Implement
{
    public class MediaConverterImpl : IMediaConverter
    {
        private Task progressTask;
        private bool stopFlag;

        public MediaConverterImpl()
        {
            progressTask = null;
            stopFlag = false;
        }
        public virtual event ProgressEventHandler ProgressEvent;
        protected virtual void RaiseProgressEvent(double progress)
        {
            // The local copy keeps a handler that unsubscribes after the null check from causing a
            // null call.
            ProgressEventHandler handler = this.ProgressEvent;
            if (handler != null)
            {
                handler(progress);
            }
        }

        public virtual int Init(string path)
        {
            return ConverterModule.initconver(path);
        }

        public virtual int Convert(string source, string target)
        {
            stopFlag = false;
            // Polling starts first so progress is reported while startconver blocks this thread.
            progressTask = Task.Run(OnProgress);
            int nRet = ConverterModule.startconver(source, target);
            stopFlag = true;
            progressTask.Wait();
            return nRet;
        }

        public virtual int Stop()
        {
            stopFlag = true;
            return ConverterModule.stopconver();
        }

        private void OnProgress()
        {
            while (!stopFlag)
            {
                int curProgress = ConverterModule.getcurprogress();
                // A reading of 97 is reported as 90; only the loop exit reports 100.
                if (curProgress > 90)
                {
                    curProgress = 90;
                }
                // Handlers run on the pool thread, not on Convert's caller.
                RaiseProgressEvent(curProgress);
                System.Threading.Thread.Sleep(5);
            }
            RaiseProgressEvent(100);
        }
    }
}
