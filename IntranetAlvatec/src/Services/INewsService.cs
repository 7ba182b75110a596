/*
 * Async contract for news: listing items, reading one item's detail, counting comments, and
 * reading or adding likes and comments.
 */
using IntranetAlvatec.Models.Api;

using System.Collections.Generic;
using System.Threading.Tasks;

namespace IntranetAlvatec.Services
{
    public interface INewsService
    {
        /// <summary>
        /// withSocialData defaults to false, so callers must opt in to the extra social data.
        /// </summary>
        Task<IEnumerable<NewItemApiModel>> GetNews(GetNewsApiModel model, bool withSocialData = false);
        Task<NewLikesItemApiModel> GetNewLikes(GetNewLikesItemApiModel model);
        Task<NewCommentsItemApiModel> GetNewComments(GetNewCommentItemApiModel model);
        Task<int> GetNewCommentsNumber(GetNewCommentItemApiModel model);
        Task<NewItemApiModel> GetNewDetail(GetNewApiModel model);
        /// <summary>
        /// This GetNewComments overload takes a different request model and returns a sequence, not
        /// a single item.
        /// </summary>
        Task<IEnumerable<NewCommentsItemApiModel>> GetNewComments(GetCommentsItemApiModel model);
        Task<AddNewLikeApiModel> AddNewLike(GetAddNewLikeApiModel model);
        Task<string> PostNewComment(PostNewCommentApiModel model, string newPath);
    }
}
