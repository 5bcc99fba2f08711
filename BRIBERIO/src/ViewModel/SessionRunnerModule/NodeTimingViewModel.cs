using System;
using BRIBERIO.Abstract.MVVM;
using BRIBERIO.MVVM;
using BRIBERIO.Utils.Extensions;

namespace BRIBERIO.ViewModel.SessionRunnerModule
{
    public class NodeTimingViewModel : BindableBase, INodeTimingViewModel
    {
        private string _startedOn;
        private string _executionTime;
        private DateTime _started;

        public string StartedOn
        {
            get { return _startedOn; }
            set { SetProperty(ref _startedOn, value); }
        }

        public string ExecutionTime
        {
            get { return _executionTime; }
            set { SetProperty(ref _executionTime, value); }
        }

        public void Start()
        {
            // This is local time, and Stop measures from it.
            _started = DateTime.Now;
            StartedOn = _started.ToFormattedString();
        }

        public void Stop()
        {
            // hh holds hours within a day, so days are dropped. A run of 25 hours shows as
            // 01:00:00.000.
            ExecutionTime = (DateTime.Now - _started).ToString(@"hh\:mm\:ss\.fff");
        }
    }
}
