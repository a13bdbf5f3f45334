/*
 * Wraps a project record for display by copying its fields and adding caller-supplied task counts
 * and a completion flag, from which it derives a progress caption and a strikethrough decoration.
 */
using System;
using Renvevik.App.Core.Common;

namespace Renvevik.App.Core.ViewModels
{
    public class ProjectViewModel : BaseViewModel
    {
        public string ID { get; set; }
        public string ClientID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int TaskCount { get; set; }
        public int CompletedTasksCount { get; set; }
        public bool Completed { get; set; }
        public DateTimeOffset CreatedDate { get; set; }

        /// <summary>
        /// With CompletedTasksCount 3 and TaskCount 5 this reads "3/5 tasks completed"; the counts
        /// are shown as given.
        /// </summary>
        public string CompletedText => $"{CompletedTasksCount}/{TaskCount} tasks completed";
        public Xamarin.Forms.TextDecorations TextDecoration => Completed ? Xamarin.Forms.TextDecorations.Strikethrough : Xamarin.Forms.TextDecorations.None;

        public ProjectViewModel(Models.Project project, int taskCount, int completedTasksCount, bool completed)
        {
            // Dereferences project, so a null project throws here.
            LoadProject(project);
            TaskCount = taskCount;
            CompletedTasksCount = completedTasksCount;
            Completed = completed;
        }

        private void LoadProject(Models.Project project)
        {
            ID = project.ID;
            ClientID = project.ClientID;
            Name = project.Name;
            Description = project.Description;
            CreatedDate = project.CreatedDate;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// This overload does not override object.Equals; true on either comparison, so a match on
        /// client ID alone is enough.
        /// </summary>
        public bool Equals(string id, string clientID)
        {
            return ID.IsNotNullAndEquals(id) || ClientID.IsNotNullAndEquals(clientID);
        }
    }
}
