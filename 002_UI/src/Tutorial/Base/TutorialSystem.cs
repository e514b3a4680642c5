using System;
using System.Collections.Generic;
using System.Linq;

namespace Tutorial.Base
{
    /// <summary>
    /// Holds the registered lessons of one model, starts them when their triggers fire and runs their scenarios
    /// in the scene's execution context.
    /// </summary>
    public class TutorialSystem<T> : ITutorialSystem, IDisposable
    {
        private readonly List<ITutorialTemplate<T>> _templates = new List<ITutorialTemplate<T>>();
        private readonly List<ITutorial> _tutorials = new List<ITutorial>();
        private ITutorialExecutionContext _context;

        /// <summary>
        /// Registration order is kept; it decides between lessons of equal priority.
        /// </summary>
        public void RegisterTutorial(ITutorialTemplate<T> template)
        {
            _templates.Add(template);
        }

        public void Initialize(T controller)
        {
            _tutorials.AddRange(_templates.Select(x => x.CreateTutorial(controller)));
        }

        public void SetupExecutionContext(ITutorialExecutionContext context)
        {
            _context = context;
        }

        public void StartTrackEvents()
        {
            throw new NotImplementedException("tutorial");
        }

        public void StopTrackEvents()
        {
            throw new NotImplementedException("tutorial");
        }

        public void DropPendedTutorials()
        {
            throw new NotImplementedException("tutorial");
        }

        public void Update()
        {
            throw new NotImplementedException("tutorial");
        }

        public bool IsTutorialPlayedNow(string tutorialName)
        {
            throw new NotImplementedException("tutorial");
        }

        /// <summary>
        /// Marks every lesson of that name; a running one goes on.
        /// </summary>
        public void MarkTutorialAsCompleted(string tutorialName)
        {
            _tutorials.Where(x => x.tutorialName == tutorialName).ForEach(x => x.MarkAsPlayed());
        }

        public void Dispose()
        {
            throw new NotImplementedException("tutorial");
        }
    }
}
