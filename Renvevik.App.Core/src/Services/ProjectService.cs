/*
 * Wraps the project repository for one artist at a time and announces changes through the
 * MvvmCross messenger. Fetching projects also stores the list on the matching artist in the
 * signed-in user's profile, where later reads of the profile see it. Create, edit and delete only
 * return the repository's result and publish no message themselves.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross.Plugin.Messenger;
using Renvevik.App.Core.Common.Exceptions;
using Renvevik.App.Core.Models;
using Renvevik.App.Core.Repositories;

namespace Renvevik.App.Core.Services
{
    class ProjectService : IProjectService
    {
        IMvxMessenger _Messenger;
        IProjectRepository _ProjectRepository;

        public ProjectService(IMvxMessenger messenger, IProjectRepository projectRepository)
        {
            _Messenger = messenger;
            _ProjectRepository = projectRepository;
        }

        public async Task<IList<Project>> GetProjects(string artistID)
        {
            IList<Project> projects = await _ProjectRepository.GetProjects(artistID);

            // First throws InvalidOperationException when no artist in the profile has this ID,
            // after the repository call has already completed.
            UserProfile.Instance.User.Artists.First(a => a.ID == artistID).Projects = projects;

            return projects;
        }

        public async Task<Project> CreateProject(string artistID, Project project)
        {
            project = await _ProjectRepository.CreateProject(artistID, project);
            return project;
        }

        public async Task<Project> EditProject(string artistID, Project project)
        {
            project = await _ProjectRepository.EditProject(artistID, project);
            return project;
        }

        public async Task<bool> DeleteProject(string artistID, string projectID, bool deleteTasks)
        {
            bool result = await _ProjectRepository.DeleteProject(artistID, projectID, deleteTasks);
            return result;
        }

        #region IProjectService Methods
        /// <summary>
        /// Both values are optional, and subscribers receive null for any that were not supplied.
        /// </summary>
        public void PublishProjectUpdate(string id = null, string clientID = null)
        {
            ProjectsUpdatedMessage message = new ProjectsUpdatedMessage(this);
            message.ID = id;
            message.ClientID = clientID;

            _Messenger.Publish(message);
        }

        #endregion
    }
}
