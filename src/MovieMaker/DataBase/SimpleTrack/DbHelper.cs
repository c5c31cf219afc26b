/*
 * Bundles the simple timeline's five contexts over one OperationLog, so a caption added through
 * AnimationContext is the same object TextContext deletes. The parameterless constructor gives the
 * helper a new log shared with no other helper. Dispose releases nothing.
 */
using System;
using MovieMaker.Models.Model.ProjectManagementModel;

namespace MovieMaker.DataBase.SimpleTrack
{
    /// <summary>
    /// The simple track's store: its contexts keep all data in the operation log it wraps.
    /// </summary>
    public class DbHelper : IDisposable
    {
        public DbHelper() : this(new OperationLog())
        {
        }

        public DbHelper(OperationLog log)
        {
            AnimationContext = new SimpleAnimationContext(log);
            TextContext = new SimpleTextContext(log);
            TrackContext = new SimpleTrackContext(log);
            TransitionContext = new SimpleTransitionContext(log);
            MediaContext = new SimpleMediaContext(log);
        }

        public SimpleAnimationContext AnimationContext { get; }
        public SimpleTextContext TextContext { get; }
        public SimpleTrackContext TrackContext { get; }
        public SimpleTransitionContext TransitionContext { get; }
        public SimpleMediaContext MediaContext { get; }

        public void Dispose()
        {
        }
    }
}
