using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BRIBERIO.Common;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Utils.Nlog;

namespace BRIBERIO.Tools.Api
{
    /// <summary>
    /// Fills site, page and validator contexts with the stored definitions.
    /// </summary>
    public class Joiner
    {
        public Task<IEnumerable<SiteContext>> Join(IEnumerable<SiteContext> siteContexts)
        {
            // Runs on a thread-pool task and changes the passed contexts in place.
            return Task<IEnumerable<SiteContext>>.Factory.StartNew(() =>
            {
                IEnumerable<SiteContext> joinResult;

                try
                {
                    // Inner joins drop any context whose id has no stored record, so missing
                    // sites, pages or validators vanish without error.
                    var sites = SiteService.Instance.Find(siteContexts.Select(x => x.SiteId).ToArray());
                    joinResult = siteContexts.Join(sites, context => context.SiteId, site => site.Id, (context, site) =>
                    {
                        context.Site = site;

                        // One page lookup per site and one validator lookup per page.
                        var pages = PageService.Instance.Find(context.Pages.Select(x => x.PageId).ToArray());
                        var innerJoinOnPages = context.Pages.Join(pages, pageContext => pageContext.PageId, page => page.Id,
                            (pageContext, page) =>
                            {
                                pageContext.Page = page;

                                var validators = ValidatorService.Instance.Find(pageContext.Validators.Select(x => x.ValidatorId).ToArray());

                                var innerJoinContextWithValidators = pageContext.Validators.Join(validators,
                                    validatorContext => validatorContext.ValidatorId, validator => validator.Id,
                                    (validatorContext, validator) =>
                                    {
                                        var matched = MethodToValidatorMapper.Map.FirstOrDefault(x => x.Name == validator.Method);

                                        // Behavior is set only when the method name matches a
                                        // known mapping. Otherwise the stored value stays.
                                        if (matched != null)
                                        {
                                            validator.Behavior = matched.Type;
                                        }

                                        validatorContext.Validator = validator;

                                        return validatorContext;
                                    });

                                pageContext.Validators = innerJoinContextWithValidators.ToList();

                                return pageContext;
                            });

                        context.Pages = innerJoinOnPages.ToList();
                        // ToList runs the joins inside the try, so lookup errors reach the catch
                        // below.
                        return context;
                    }).ToList();
                }
                catch (System.Exception exception)
                {
                    LogsManager.E<Joiner>("join error", exception);
                    // Any failure gives an empty result after logging, never a partial one.
                    joinResult = new List<SiteContext>();
                }

                return joinResult;
            });
        }
    }
}
