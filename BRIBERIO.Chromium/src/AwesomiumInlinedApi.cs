/*
 * Implements the inlined API callbacks for Awesomium, turning script calls into changes of shared
 * state.
 */
using System;
using System.Linq;
using BRIBERIO.Abstract.API;
using BRIBERIO.Utils.Extensions;

namespace BRIBERIO.Chromium
{
    public class AwesomiumInlinedApi : AbstractInlinedApi
    {
        public override void Reset()
        {
        }

        public override void ClearCache(string[] args)
        {
            // Clears the shared web session; the arguments are not read.
            AwesomiumWebSession.Instance.Clear();
        }

        public override void Mutated(string[] args)
        {
            // Records the current local time as the mutation stamp.
            MutationTimeStamp = DateTime.Now.ToMutationTimeStamp();
        }

        public override void UploadFiles(string[] args)
        {
            // Only the first argument is kept; with none, the directory becomes empty.
            CurrentFilesDirectory = args.FirstOrDefault() ?? "";
        }
    }
}
